/*
 * Serializable pair of strings: a name and a price ID.
 */
using System;

namespace PriveLio
{
	[System.Serializable]
	public class Price
	{
		public string name;
		public string priceID;
	}
}
