// Builds the "Loading" scene: "LoadingManager" (progress bar, four backgrounds) and the LoadingScene
// object that starts it. Roots are created inactive, wired, then activated at the end.
using UnityEngine;

namespace Host
{
    public static class LoadingSceneBuilder
    {
        public static void Build()
        {
            GameObject managerObject = new GameObject("LoadingManager");
            managerObject.SetActive(false);
            LoadingManager manager = managerObject.AddComponent<LoadingManager>();
            manager.ProgressBar = Child(managerObject, "ProgressBar").AddComponent<UISprite>();
            manager.ProgressBar.fillAmount = 0f;
            manager.BG1 = Child(managerObject, "BG1");
            manager.BG2 = Child(managerObject, "BG2");
            manager.BG3 = Child(managerObject, "BG3");
            manager.BG4 = Child(managerObject, "BG4");

            GameObject sceneObject = new GameObject("LoadingScene");
            sceneObject.SetActive(false);
            sceneObject.AddComponent<LoadingScene>();

            // LoadingScene.Start finds the active "LoadingManager".
            managerObject.SetActive(true);
            sceneObject.SetActive(true);
        }

        private static GameObject Child(GameObject parent, string name)
        {
            GameObject go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            return go;
        }
    }
}
