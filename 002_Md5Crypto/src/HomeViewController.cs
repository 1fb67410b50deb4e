/*
 * Switches the home scene between its Splash, Home and Map objects. The static
 * currentEnabledScreen outlives each instance, and OnEnable shows whichever screen it names.
 * Because Splash is the first enum value, it is the default. LoadObject activates exactly one of
 * the three objects.
 */
using UnityEngine;

public class HomeViewController : MonoBehaviour
{

    public static HomeViewController.HomeViewScreen currentEnabledScreen;
    public enum HomeViewScreen
    {
        Splash,
        Home,
        Map
    }

    #region Public Members

    public GameObject Home;
    public GameObject Map;
    public GameObject Splash;
    public static HomeViewController instance;
    #endregion

    void Awake()
    {
        instance = this;
        // Weapon status is set up when this controller wakes, before OnEnable shows any screen.
        WeaponsStatus.initWeaponStatusClass();
    }

    void OnEnable()
    {
        LoadObject(currentEnabledScreen);
    }

    void Start()
    {

    }

    /// <summary>
    /// LoadObject does not update currentEnabledScreen, so callers must set it themselves if the
    /// choice should last.
    /// </summary>
    public void LoadObject(HomeViewController.HomeViewScreen m_View)
    {
        switch (m_View)
        {
            case HomeViewController.HomeViewScreen.Home:
                Home.SetActive(true);
                Map.SetActive(false);
                Splash.SetActive(false);
                break;
            case HomeViewController.HomeViewScreen.Map:
                Home.SetActive(false);
                Map.SetActive(true);
                Splash.SetActive(false);
                break;
            case HomeViewController.HomeViewScreen.Splash:
                Home.SetActive(false);
                Map.SetActive(false);
                Splash.SetActive(true);
                break;
        }
    }

}
