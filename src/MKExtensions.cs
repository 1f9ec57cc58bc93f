using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class MKExtensions
{
    public static T SelectRandom<T>(this IList<T> list)
    {
        return list[UnityEngine.Random.Range(0, list.Count)];
    }

    /// <summary>
    /// Picks an item with a chance proportional to its weight.
    /// </summary>
    public static T WeightedRandom<T>(this IList<T> list, Func<T, float> weight)
    {
        float total = 0;
        foreach (T item in list)
            total += weight(item);
        float pick = UnityEngine.Random.Range(0f, total);
        foreach (T item in list)
        {
            if ((pick -= weight(item)) < 0)
                return item;
        }
        return list[list.Count - 1];
    }

    /// <summary>
    /// The first descendant of that name, searched breadth first.
    /// </summary>
    public static Transform FindDeepChild(this Transform parent, string name)
    {
        var queue = new Queue<Transform>();
        queue.Enqueue(parent);
        while (queue.Count > 0)
        {
            foreach (Transform child in queue.Dequeue())
            {
                if (child.name == name)
                    return child;
                queue.Enqueue(child);
            }
        }
        return null;
    }

    /// <summary>
    /// The pixel size of the image's sprite.
    /// </summary>
    public static Vector2 GetNativeSize(this Image image)
    {
        return image.sprite.rect.size;
    }
}
