/*
 * Keeps one settings string in Steam Remote Storage in step with ControlCenter. Init checks cloud
 * access and then loads. Loading pushes the file into ControlCenter and rechecks achievements; if
 * no file exists yet, it writes ControlCenter's current data instead. Loading and writing do
 * nothing until CheckAccess, called only from Init, has set bAccess.
 */
using UnityEngine;
using Steamworks;
using System.Text;

public class SteamCloudControl : MonoBehaviour
{

    const string MESSAGE_FILE_NAME = "settings.sav";
    const int iBytes = 64;

    bool bAccess;

    public void Init()
    {
        CheckAccess();

        if (bAccess)
        {
            LoadFile();
            Debug.Log("File loaded");
        }

    }

    public void LoadFile()
    {
        if (bAccess)
        {
            string message;
            byte[] buffer;

            if (SteamRemoteStorage.FileExists(MESSAGE_FILE_NAME))
            {
                buffer = new byte[iBytes];
                // At most 64 bytes are read, and only the numBytes actually returned are decoded.
                int numBytes = SteamRemoteStorage.FileRead(MESSAGE_FILE_NAME, buffer, buffer.Length);
                message = Encoding.UTF8.GetString(buffer, 0, numBytes);

                ControlCenter.SetData(message);
                // Achievements are rechecked after the data is applied, so hidden objects recorded
                // as Steam achievements are marked taken.
                StartCoroutine(SteamControl.steamCTRL.CheckAchievementsState());
            }
            else
            {
                WriteFile();
            }
        }
    }

    public void WriteFile()
    {
        if (bAccess)
        {
            string message;
            byte[] buffer;

            message = ControlCenter.GetData();

            buffer = new byte[Encoding.UTF8.GetByteCount(message)];
            Encoding.UTF8.GetBytes(message, 0, message.Length, buffer, 0);

            if (!SteamRemoteStorage.FileWrite(MESSAGE_FILE_NAME, buffer, buffer.Length))
            {
                Debug.Log("error");
            }

            Debug.Log("File writen");
        }

    }

    void CheckAccess()
    {
        bAccess = SteamRemoteStorage.IsCloudEnabledForAccount();
    }

}
