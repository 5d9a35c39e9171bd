/*
 * Formats digits into the pattern (123) 456-7890 as they are typed. Each accepted digit is
 * appended together with any bracket, space or hyphen due at the current text length, and the
 * caret moves to the new end. The incoming caret position is ignored, so the formatting assumes
 * typing at the end. Non-digits are rejected with the null character.
 */
using UnityEngine;


namespace TMPro
{
    [System.Serializable]
    public class TMP_PhoneNumberValidator : TMP_InputValidator
    {
        // Custom text input validation function
        public override char Validate(ref string text, ref int pos, char ch)
        {
            Debug.Log("Trying to validate...");
            // The codes 48 to 57 are the characters '0' to '9'.
            if (ch < 48 || ch > 57)
                return '\0';

            int length = text.Length;

            // Format is -> (123) 456-7890
            for (int i = 0; i < length + 1; i++)
            {
                switch (i)
                {
                    case 0:
                        {
                            // With empty text, typing 1 gives "(1" with the caret at 2.
                            if (i == length)
                                text = "(" + ch;
                            pos = 2;
                            break;
                        }
                    case 1:
                        {
                            if (i == length)
                                text += ch;
                            pos = 2;
                            break;
                        }
                    case 2:
                        {
                            if (i == length)
                                text += ch;
                            pos = 3;
                            break;
                        }
                    case 3:
                        {
                            // "(12" plus 3 becomes "(123) ", six characters, with the caret at 6;
                            // case 4 instead covers text cut to "(123" and adds the bracket first.
                            if (i == length)
                                text += ch + ") ";
                            pos = 6;
                            break;
                        }
                    case 4:
                        {
                            if (i == length)
                                text += ") " + ch;
                            pos = 7;
                            break;
                        }
                    case 5:
                        {
                            if (i == length)
                                text += " " + ch;
                            pos = 7;
                            break;
                        }
                    case 6:
                        {
                            if (i == length)
                                text += ch;
                            pos = 7;
                            break;
                        }
                    case 7:
                        {
                            if (i == length)
                                text += ch;
                            pos = 8;
                            break;
                        }
                    case 8:
                        {
                            // "(123) 45" plus 6 becomes "(123) 456-", with the caret at 10.
                            if (i == length)
                                text += ch + "-";
                            pos = 10;
                            break;
                        }
                    case 9:
                        {
                            if (i == length)
                                text += "-" + ch;
                            pos = 11;
                            break;
                        }
                    case 10:
                        {
                            if (i == length)
                                text += ch;
                            pos = 11;
                            break;
                        }
                    case 11:
                        {
                            if (i == length)
                                text += ch;
                            pos = 12;
                            break;
                        }
                    case 12:
                        {
                            if (i == length)
                                text += ch;
                            pos = 13;
                            break;
                        }
                    case 13:
                        {
                            if (i == length)
                                text += ch;
                            pos = 14;
                            break;
                        }
                    // From a length of 14, a full number, nothing is appended, the caret stays at
                    // 14 from case 13, and the digit is still returned.
                    default: continue;
                }
            }

            return ch;
        }
    }

}
