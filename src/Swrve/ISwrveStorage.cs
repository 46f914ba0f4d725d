/*
 * Interface for saving, loading and removing string data by tag, optionally scoped to a user id.
 * It also has secure save and load variants and a way to register an Action listener.
 */
using System;

namespace Swrve
{
	public interface ISwrveStorage
	{
		void Save (string tag, string data, string userId = null);
		string Load (string tag, string userId = null);
		void Remove (string tag, string userId = null);
		void SetSecureFailedListener(Action callback);
		void SaveSecure (string tag, string data, string userId = null);
		string LoadSecure (string tag, string userId = null);
	}
}
