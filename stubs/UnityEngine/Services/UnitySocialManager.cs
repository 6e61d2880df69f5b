// Stand-in for the project's social sign-in manager (UnitySocialManager, a service plugin): prints, no
// network. It is not in the scene here, so Instance stays null and GameManager skips it.
using System;

public class UnitySocialManager : UnityEngine.MonoBehaviour
{
    public static UnitySocialManager Instance;

    public void InitializeUnitySocial()
    {
        Console.WriteLine("[social] sign-in is not available here");
    }
}
