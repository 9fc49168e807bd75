/*
 * Maps attribute names to a type and a default value; the constructor starts the dictionary empty.
 */
using System;
using System.Collections.Generic;

#pragma warning disable 0219 // Unused Variable Warning

namespace UPS
{
    public class UserAttributesParser
    {
        public class Attrib
        {
            public Type type;
            public object defaultValue;
        }

		public Dictionary<string, Attrib> attribs;

		public UserAttributesParser (string xmlPath)
		{
			this.attribs = new Dictionary<string, Attrib> ();
		}
	}
}
