/*
 * Caches user attribute values and forwards a value to Upsight only when it differs from the
 * cached one for that key, so repeating an identical set sends nothing. The cache is updated on
 * every set, and ToString lists the cached pairs.
 */
using System;
using System.Collections.Generic;

#pragma warning disable 0219 // Unused Variable Warning

namespace UPS {

	public class UserAttributes {

		private readonly bool debugLogging;

		private Dictionary<String, object> attribs;

		private DebugLogging logger;

		public UserAttributes (Boolean debugLogging)
		{
			this.debugLogging = debugLogging;
			this.logger = new DebugLogging (debugLogging ? DebugLogging.DebugTypes.Verbose : DebugLogging.DebugTypes.None);
			this.attribs = new Dictionary<string, object> ();
		}

		private bool IsAttribEqual (String key, System.Object value)
		{
			object prevValue;
			if (this.attribs.TryGetValue (key, out prevValue)) {
				// Object.Equals compares boxed values by type too, so an int 1 and a float 1 under
				// the same key count as different and are sent again.
				return System.Object.Equals (prevValue, value);
			} else {
				return false;
			}
		}

		public void SetString (String key, String value)
		{
			if (!this.IsAttribEqual (key, value))
				Upsight.setUserAttributeString (key, value);
			// The cache is written whether or not Upsight was called, so the next set compares
			// against this value.
			attribs [key] = value;
		}

		public void SetInt (String key, int value)
		{
			if (!this.IsAttribEqual (key, value))
				Upsight.setUserAttributeInt (key, value);
			attribs [key] = value;
		}

		public void SetBool (String key, bool value)
		{
			if (!this.IsAttribEqual (key, value))
				Upsight.setUserAttributeBool (key, value);
			attribs [key] = value;
		}

		public void SetFloat (String key, float value)
		{
			if (!this.IsAttribEqual (key, value))
				Upsight.setUserAttributeFloat (key, value);
			attribs [key] = value;
		}

		/// <summary>
		/// Declared with new rather than override, so this version runs only through a
		/// UserAttributes-typed reference.
		/// </summary>
		public new System.String ToString ()
		{
			System.String str = System.String.Empty;
			foreach (var key in attribs.Keys) {
				// Each pair ends with ", ", so output has a trailing separator and is empty when
				// no attributes are set.
				str += System.String.Format ("{0}: {1}, ", key, attribs [key]);
			}
			return str;
		}
	}
}
