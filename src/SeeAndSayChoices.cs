using System.Xml.Serialization;
using UnityEngine;
using MelvoLor.Utilities.Editor;
using RotaryHeart.Lib.SerializableDictionary;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
/// <summary>
/// It has no members, so adding this component changes nothing at run time.
/// </summary>
public class SeeAndSayChoices : MonoBehaviour
{
}
