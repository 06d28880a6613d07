/*
 * Empty PropertyAttribute subclass; it acts purely as a marker on fields.
 */
using UnityEngine;

namespace MelvoLor.Utilities.Editor
{
    public class ReadOnlyAttribute : PropertyAttribute
    {

    }
}
