using UnityEngine;
using System.Collections.Generic;

// add this script to the instantiated (not prefab) 2D character in order to make their eyes (etc) blink

public class CharacterSpriteAnimation : MonoBehaviour {
  [System.Serializable]
  struct MaterialInfo {
    public Material material;
    public Transform joint;
    public Renderer[] renderers;
  }

  [SerializeField] MaterialInfo[] info;
  [SerializeField] float fudge; // to compensate for how the sprite sheet is layed out 

  void AddAllInfo(List<MaterialInfo> list) {
    AddInfo(list, "eye_bits_L", "eyeDriver_L");
    AddInfo(list, "eye_bits_R", "eyeDriver_R");
  }
  
  void Reset() {
    // this is for 2D game objects only, so animation clips can name their target transforms nicely
    var defaultInfo = new List<MaterialInfo>();
    AddAllInfo(defaultInfo);

    info = defaultInfo.ToArray();
  }

  void AddInfo(List<MaterialInfo> list, string rendererName, string jointName) {
    MaterialInfo inf;
    inf = new MaterialInfo();

    Transform t = transform.FindDeepChild(rendererName);
    if (t == null) {
      Debug.LogError("Could not find renderer transform: " + rendererName);
      return;
    }

    inf.renderers = t.GetComponentsInChildren<Renderer>();
    if (inf.renderers == null || inf.renderers.Length == 0) {
      Debug.LogError("Could not find any Renderers in transform: " + rendererName);
      return;
    }

    inf.material = inf.renderers[0].sharedMaterial;
    inf.joint = transform.FindDeepChild(jointName);
    if (inf.joint == null) {
      Debug.LogError("Could not find joint transform: " + jointName);
      return;
    }
    
    list.Add(inf);
  }

  void Awake() {
    // duplicate materials so as not to modify the source asset
    for (int i = 0; i < info.Length; ++i) {
      info[i].material = new Material(info[i].material);
      foreach (var r in info[i].renderers) {
        r.sharedMaterial = info[i].material;
      }
    }
  }

  void OnDestroy() {
    for (int i = 0; i < info.Length; ++i) {
      Destroy(info[i].material);
    }
  }

  void Update() {
    for (int i = 0; i < info.Length; ++i) {
      Vector2 offset = info[i].joint.localPosition;
      offset.x *= fudge;
      offset.y *= -fudge; // textures invert y
      info[i].material.mainTextureOffset = offset;
    }
  }
}
