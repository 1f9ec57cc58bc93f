/*
 * Base class that gives each MonoBehaviour type T one registered instance, read through Instance.
 * The first object of that type to run Awake registers and calls Initialize. A later one destroys
 * only its own component, leaving its GameObject alive. When the registered object is destroyed,
 * Deinitialize runs and Instance goes back to null, so Instance is null before the first Awake
 * too.
 */
using UnityEngine;

public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    #region Members

    private static T instance = null;

    #endregion

    #region Constructors

    protected Singleton() { }

    #endregion

    #region Properties

    public static T Instance
    {
        get { return instance; }
    }

    #endregion

    #region Unity Methods

    private void Awake()
    {
        Register();
    }

    protected virtual void Register()
    {
        if (instance == null)
        {
            instance = this as T;
            Initialize();
        }
        else if (instance != this)
        {
            Destroy(this);
        }
    }

    protected virtual void Initialize() { }

    private void OnDestroy()
    {
        if (instance == this)
        {
            Deinitialize();
            instance = null;
        }
    }

    protected virtual void Deinitialize() { }
    #endregion

}
