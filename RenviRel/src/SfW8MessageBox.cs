/*
 * Keeps the texts of one message box in static fields, so every call to ShowMessage overwrites the
 * previous texts for the whole program.
 */
using UnityEngine;

public class SfW8MessageBox : MonoBehaviour
{
    private static string _title = null;
    private static string _message;
    private static string _yes;
    private static string _no;

    public static event System.Action onYes;
    public static event System.Action onNo;

    public static void  ShowMessage(string title, string message, string yes, string no)
    {
        _title = title;
        _message = message;
        _yes = yes;
        _no = no;
    }
}
