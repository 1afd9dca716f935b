// Stand-in for the game's player, camera and settings classes, with only the members the plugin uses.
using System.Runtime.CompilerServices;
using UnityEngine;

public class Settings : MonoBehaviour
{
    public float FOV = 90f;
    /// <summary>600 is the game's "uncapped".</summary>
    public int FPS = 600;
    public static bool unlockMouse;
}

public class SettingsLoader : MonoBehaviour
{
    // Applies the loaded settings: the FOV to both gameplay cameras, the FPS as the frame cap.
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Start()
    {
        Settings s = FindObjectOfType<Settings>();
        ClimbingAbilityV2 climb = FindObjectOfType<ClimbingAbilityV2>();
        climb.defaultCamera.GetComponent<Camera>().fieldOfView = s.FOV;
        climb.climbingCamera.GetComponent<Camera>().fieldOfView = s.FOV;
        Application.targetFrameRate = s.FPS >= 600 ? -1 : s.FPS;
    }
}

public class ClimbingAbilityV2 : MonoBehaviour
{
    public GameObject defaultCamera;
    public GameObject climbingCamera;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ActivateClimbingCamera() { Switch(true); }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ActivateDefaultCamera() { Switch(false); }

    private void Switch(bool climbing)
    {
        climbingCamera.GetComponent<Camera>().enabled = climbing;
        defaultCamera.GetComponent<Camera>().enabled = !climbing;
    }
}

public class Dash : MonoBehaviour
{
    public float defaultFOV = 90f;
    public bool allowExternalFOVChange = true;
}

public class ZoomIn : MonoBehaviour
{
    public float defaultFOV = 90f;
    public static bool zooming;
}

public class HideUIToggle : MonoBehaviour
{
    public Canvas LLUI;
}

public class WallMouseLook : MonoBehaviour
{
    public bool pause;
}

public class LockMouse : MonoBehaviour
{
    public bool unlockMouse;
}

namespace ECM.Components
{
    public class MouseLook : MonoBehaviour
    {
        public float lateralSensitivity = 2f;
        public float verticalSensitivity = 2f;
    }
}
