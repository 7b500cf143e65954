/*
 * Slides a UI element's anchored position toward a target at 5000 units per second, then switches
 * itself off on arrival, also hiding the GameObject when asked. Each move is started by
 * SetTargetPos.
 */
using UnityEngine;

public class Tweening : MonoBehaviour
{
    private Vector2 targetPos;
    private float speed = 5000f;
    private RectTransform rect;
    private bool canDisable;

    void Start()
    {
        rect = GetComponent<RectTransform>();
    }

    void Update()
    {
        rect.anchoredPosition = Vector2.MoveTowards(rect.anchoredPosition, targetPos, Time.deltaTime * speed);
        // Within 0.1 units the move counts as finished, and the component stops updating.
        if (Vector2.Distance(rect.anchoredPosition, targetPos) < 0.1f)
        {
            if (canDisable) gameObject.SetActive(false);
            enabled = false;
        }
    }

    public void SetTargetPos(Vector2 v, bool dis)
    {
        // This reads the previous move's flag, so an element hidden at the end of an earlier move
        // is shown again.
        if (canDisable) gameObject.SetActive(true);
        targetPos = v;
        canDisable = dis;
        enabled = true;
    }
}
