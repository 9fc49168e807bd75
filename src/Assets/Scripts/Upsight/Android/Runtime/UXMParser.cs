/*
 * Holds variable definitions keyed by name and copies each one's default string into a caller's
 * map; a new parser starts with an empty dictionary.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

#pragma warning disable 0219 // Unused Variable Warning

namespace UPS
{
    public class UXMParser {
        [Serializable]
        public class Variable {
            public string tag;
            public string description;
            public string type;
            public string @default;
            public float min;
            public float max;
        }

        [Serializable]
        public class VariableCollection {
            public List<Variable> variables;
        }

        public Dictionary<string, Variable> attribs;

		public UXMParser (string jsonPath)
		{
			this.attribs = new Dictionary<string, Variable>();
		}

        /// <summary>
        /// Writes each default as a string, replacing any value map already holds under that key;
        /// keys only in map are left alone, and an empty attribs leaves map unchanged.
        /// </summary>
        public void CopyTo(Dictionary<string, object> map) {
            foreach (var keyValuePair in attribs) {
                map[keyValuePair.Key] = keyValuePair.Value.@default;
            }
        }

    }
}
