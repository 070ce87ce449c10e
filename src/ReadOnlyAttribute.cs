/*
 * Empty marker attribute used on AudioManager's debug and transition fields.
 */
using UnityEngine;

public class ReadOnlyAttribute : PropertyAttribute
{
}
