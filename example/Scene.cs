using DemoProject;
using RoomUnit;
using UnityEngine;

namespace GameHost
{
    /// <summary>The main scene's root objects as the Unity scene holds them: the tree first, then its components.</summary>
    public static class Scene
    {
        public static void Create()
        {
            var camera = new GameObject("Main Camera") { tag = "MainCamera" };
            var gameManager = new GameObject("GameManager");
            var unitManager = new GameObject("UnitManager");
            unitManager.transform.SetParent(gameManager.transform, false);
            foreach (var name in new[] { "Decorate", "Biology", "Achievement", "Room", "Collider2D" })
                new GameObject(name).transform.SetParent(unitManager.transform, false);
            new GameObject("ActionManager").transform.SetParent(gameManager.transform, false);
            var start = new GameObject("StartProject");

            // The design screen is 1080 x 1920 at 100 pixels a unit.
            camera.AddComponent<Camera>().orthographicSize = 9.6f;
            gameManager.AddComponent<GameManager>();
            start.AddComponent<StartProject>();
        }
    }
}
