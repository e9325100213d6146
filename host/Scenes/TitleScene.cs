// The "TitleSence" scene as Unity would load it: the camera, the title canvas with TilteManager and
// its four buttons under Scaler, the LoadingCanvas and toast prefabs it is handed, and MapSounds.
using UnityEngine;
using Host.Prefabs;
using static Host.Prefabs.Kit;

namespace Host.Scenes
{
    public static class TitleScene
    {
        public static void Build()
        {
            MainCamera();

            var canvas = Canvas("Canvas");
            var scaler = Rect(canvas, "Scaler");
            Button(scaler, "PlayButton", "Play", 0, -300);
            Button(scaler, "FBButton", "Log in", 0, -300);
            Button(scaler, "GuestButton", "Guest", 0, -500);
            Button(scaler, "FBLogOutButton", "Log out", 0, -500);
            var title = canvas.AddComponent<TilteManager>();
            title.LoadingCanvas = LoadingCanvasPrefab.Build();
            Set(title, "m_toast", GameToastPrefab.Build());

            MapSoundsObject();
        }
    }
}
