/*
 * Class-level attribute holding a resource path; empty or null input logs an error and leaves Path
 * null.
 */
using System;
using UnityEngine;

namespace TelraTia
{
	[AttributeUsage(AttributeTargets.Class)]
	public class ResourcePathAttribute : Attribute
	{
		public string Path { get; set; }

		public ResourcePathAttribute(string path)
		{
			if (!string.IsNullOrEmpty(path))
			{
				if (path[0] == '/')
				{
					// Only one slash goes: "/a/b" becomes "a/b", "//a" becomes "/a".
					path = path.Substring(1);
				}
				Path = path;
			}
			else
			{
				Debug.LogError("Invalid path (empty/null).");
			}
		}
	}
}
