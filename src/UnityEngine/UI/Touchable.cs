/*
 * Draws nothing yet never refuses a raycast, serving as an invisible hit target.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UnityEngine.UI {
	public class Touchable : Graphic {
		
		public override bool Raycast (Vector2 sp, Camera eventCamera) {
			return true;
		}
		
		protected override void OnPopulateMesh (VertexHelper vh) {
			vh.Clear ();
		}
	}
}
