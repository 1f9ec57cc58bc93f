/*
 * A pooled effect with a lifetime that exposes its TextMeshPro text so callers can set it.
 */
using TMPro;
using UnityEngine;

public class TextEffect : PoolableWithLifetime
{
    [SerializeField] private TMP_Text text;

    public TMP_Text Text
    {
        get { return text; }
    }
}
