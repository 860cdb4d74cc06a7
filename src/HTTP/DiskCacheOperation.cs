/*
 * Carries a request with completion and cache-hit flags.
 */
using UnityEngine;
using System.Security.Cryptography;

namespace HTTP
{
	public class DiskCacheOperation
	{
		public bool isDone;
		public bool fromCache;
		public Request request;
	}
}
