using UnityEngine;

/// <summary>
/// The hero advancement screen (Zyx_huobansj). InitDizi chooses the hero before the screen is
/// shown.
/// </summary>
public class JinJieBehaviour : BaseMonoBehaviour
{
    private static Dizi m_Dizi;
    // The view the screen returns to.
    private static string toSceneObj;

    public static void InitDizi(Dizi dizi, string QuitScene)
    {
        m_Dizi = dizi;
        toSceneObj = QuitScene;
    }
}
