/*
 * Places one sprite icon at each given position, reusing a pool of SpriteRenderers. Each call
 * first hides every active pooled icon, so only the latest set shows. It then takes inactive icons
 * from the pool, or instantiates new ones from the prefab when none are free. The pool never
 * shrinks.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapIconCreator : MonoBehaviour
{
    public SpriteRenderer iconPrefab;
    public Sprite[] icons;
    private List<SpriteRenderer> iconPool = new List<SpriteRenderer>();

    public void CreateIconsAtPos(Vector3[] pos, int iconNumber)
    {
        for (int i = 0; i < iconPool.Count; i++)
        {
            if (iconPool[i].gameObject.activeInHierarchy)
                iconPool[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < pos.Length; i++)
        {
            SpriteRenderer icon = GetPooledSpriteRenderer();

            // All icons in one call share the sprite at iconNumber, which must be a valid index
            // into icons.
            icon.sprite = icons[iconNumber];
            icon.transform.position = pos[i];
            icon.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Returns the first inactive pooled renderer; the caller must activate it, or the next request
    /// would hand back the same one.
    /// </summary>
    private SpriteRenderer GetPooledSpriteRenderer()
    {
        for (int i = 0; i < iconPool.Count; i++)
        {
            if (!iconPool[i].gameObject.activeInHierarchy)
                return iconPool[i];
        }
        SpriteRenderer sr = Instantiate(iconPrefab);
        iconPool.Add(sr);
        return sr;
    }
}
