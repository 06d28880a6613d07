/*
 * Declares an empty component with no fields or behaviour.
 */
using System.Xml.Serialization;
using UnityEngine;
using MelvoLor.Utilities.Editor;
using UnityEngine.UI;
public class SeeAndSayChoices : MonoBehaviour
{
}
