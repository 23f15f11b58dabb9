// Stand-in for the Google VR SDK's pointer, reticle and controller input. No VR here: these only let the
// game's scripts switch them on and off; the host sets AppButtonUp for one frame.
public class GvrPointerInputModule : UnityEngine.MonoBehaviour { }

public class GvrPointerGraphicRaycaster : UnityEngine.MonoBehaviour { }

public class GvrReticlePointer : UnityEngine.MonoBehaviour { }

public static class GvrControllerInput
{
    public static bool AppButtonUp;
}

namespace GoogleVR.HelloVR
{
    /// <summary>Empty here: the namespace is imported but nothing of it is used.</summary>
    internal static class HelloVRManager { }
}
