/*
 * Writes the selected option indices of two TextMeshPro dropdowns into a text label when the
 * button is clicked, or an error message when the placeholder dropdown has no selection.
 */
using UnityEngine;
using TMPro;

/// <summary>
/// Example on how to use Dropdown-UI-Elements
/// </summary>
public class DropdownSample : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI text = null;

    [SerializeField]
    private TMP_Dropdown dropdownWithoutPlaceholder = null;

    [SerializeField]
    private TMP_Dropdown dropdownWithPlaceholder = null;
    public void OnButtonClick()
    {
        // Only the placeholder dropdown is checked; -1 means nothing chosen there, while the other
        // dropdown's index is printed whatever it is.
        text.text = dropdownWithPlaceholder.value > -1 ?
            "Selected values:\n" + dropdownWithoutPlaceholder.value.ToString() + " - " + dropdownWithPlaceholder.value.ToString() :
            "Error: Please make a selection";
    }
}
