/*
 * Awake takes the second child of each direct child as its filled star, and SetStarRating shows
 * the first rating stars. For example, a rating of 3 out of 5 shows stars 0 to 2, and zero or less
 * hides them all.
 */
using System.Collections.Generic;
using UnityEngine;

public class StarRating : MonoBehaviour {

    private List<GameObject> stars;

    private void Awake() {
        stars = new List<GameObject>();
        foreach (Transform child in transform) {
            Transform star = child.GetChild(1);
            stars.Add(star.gameObject);
        }
    }

    public void SetStarRating(int rating) {
        for (int i = 0; i < stars.Count; i++) {
            stars[i].SetActive(i < rating);
        }
    }

}
