/*
 * Holds dialog id constants and a message string, and shows the UIWindow fetched by the
 * GENERAL_DLG id.
 */
using UnityEngine;

public class DialogController : Singleton<DialogController>
{
    public static int EXIT_DLG = 1;
    public static int OPTIONS_DLG = 2;
    public static int RANKING_SELECT_DLG = 3;
    public static int PURCHASE_CONFIRM_DLG = 4;
    public static int PURCHASE_EXECUTED_DLG = 5;
    public static int GENERAL_DLG = 6;

    public string DialogMessage { get; set; }

    public void ShowDlg()
    {
        var window = UIWindow.GetWindow(GENERAL_DLG);
        window.Show();
    }
}
