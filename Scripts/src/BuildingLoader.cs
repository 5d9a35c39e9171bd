/*
 * Declares a Unity MonoBehaviour component that has no members or behavior.
 */
using Microsoft.MixedReality.Toolkit.UI;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;

public class BuildingLoader : MonoBehaviour
{
}
