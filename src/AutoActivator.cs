/*
 * Abstract Unity component base whose subclasses all implement IActivator.
 */
using UnityEngine;
using PriveLio;

public abstract class AutoActivator : MonoBehaviour, IActivator {

    protected AutoActivator()
    { }
}
