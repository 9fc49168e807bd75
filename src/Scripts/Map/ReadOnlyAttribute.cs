// The game's own missing attribute: shows a serialized field read-only in the inspector.
using UnityEngine;

public class ReadOnlyAttribute : PropertyAttribute
{
}
