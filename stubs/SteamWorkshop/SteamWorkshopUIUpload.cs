// Stand-in for the Steam Workshop upload panel (LapinerTools Steam asset; no Steam here): keeps the icon and folder and logs them.
using UnityEngine;

namespace LapinerTools.Steam.UI
{
    public class SteamWorkshopUIUpload : MonoBehaviour
    {
        public Texture Icon;
        public string IconPath;

        public void SetIconPath(Texture icon, string path)
        {
            Icon = icon;
            IconPath = path;
            Debug.Log("Workshop upload: icon " + (icon != null ? icon.width + "x" + icon.height : "none") + ", folder " + path);
        }
    }
}
