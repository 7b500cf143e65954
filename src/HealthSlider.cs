/*
 * A floating health bar that follows a target transform at a height offset, faces the camera's
 * direction and scales with camera distance; its fill and name text are set by callers.
 * SetFirstValue must run before the first Update, because target starts null.
 */
using UnityEngine;
using UnityEngine.UI;

public class HealthSlider : MonoBehaviour
{
    private Vector3 scale = new Vector3(0.2f, 0.2f, 0.2f);
    private Transform target;
    private Vector3 offset;

    public Image slider;
    public Text nameText;

    private Transform cam;

    void Awake()
    {
        cam = Camera.main.transform;
    }

    void Update()
    {
        // Only the y part of offset is ever set, so the bar sits straight above the target.
        transform.position = target.position + offset;
        transform.LookAt(transform.position + cam.rotation * Vector3.forward, cam.rotation * Vector3.up);
        float distance = Vector3.Distance(cam.position, transform.position);
        transform.localScale = distance * scale;
    }

    public void SetFirstValue(Transform t, float f, string s)
    {
        target = t;
        // For example, f = 1.8 puts the bar 2.0 units above the target.
        offset.y = f + 0.2f;
        nameText.text = s;
    }

    public void SetSliderValue(float f)
    {
        // fillAmount runs from 0 to 1; 0.5 fills half the image.
        slider.fillAmount = f;
    }

    public void ChangeName(string s)
    {
        nameText.text = s;
    }
}
