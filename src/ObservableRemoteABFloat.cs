using UnityEngine;

/// <summary>
/// A float tuned remotely (e.g. for an A/B test): the remote setting of its key when there is
/// one, its default otherwise, updated whenever the remote settings are.
/// </summary>
public class ObservableRemoteABFloat : Observable<float>
{
    string key;
    float defaultValue;

    public ObservableRemoteABFloat(string key, float defaultValue)
    {
        this.key = key;
        this.defaultValue = defaultValue;
        Fetch();
        RemoteSettings.Updated += Fetch;
    }

    void Fetch()
    {
        Value = RemoteSettings.GetFloat(key, defaultValue);
    }
}
