/*
 * Serializable set of per-language strings. The string it yields is picked at run time by
 * reflection, using the field whose name equals Locale.name.
 */
using UnityEngine;
using PriveLio;
using System;
using System.Reflection;

[Serializable]
public class LocaleString
{
    public override string ToString()
    {
        // Locale.name must match one of the field names below, such as EN or JP. Otherwise
        // GetField returns null and this call throws.
        return (string) GetType().GetField(Locale.name).GetValue(this);
    }

    public void Set(string locale, string value)
    {
        GetType().GetField(locale).SetValue(this, value);
    }

    public static implicit operator String(LocaleString val)
    {
        return (string) val.GetType().GetField(Locale.name).GetValue(val);
    }

    public string EN;
    public string KR;
    public string CNS;
    public string CNT;
    public string JP;
}
