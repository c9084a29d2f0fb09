using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UI_DPad : MonoBehaviour
{
    public enum KeyboardSubstitution
    {
        None,
        Wads,
        Arrows
    }

    public float PadElasticity = 20f;
    /// <summary>
    /// The circle radius in which the input can do nothing.
    /// </summary>
    public float DeadzoneRadius = 0.1f;
    /// <summary>
    /// The axis value distance from the two centers in which to ignore it.
    /// </summary>
    public float DeadzoneAxis = 0.1f;
    /// <summary>
    /// Foreground is the moving joystick.
    /// Background is where the foreground can go.
    /// </summary>
    public Image Foreground, Background;
    private float maxRadius;
    private Vector3 basePosition;
    public KeyboardSubstitution SubstitutionMode;
    
    /// <summary>
    /// A value between -1 and 1 on both axises, representing the direction and intensity of the input.
    /// </summary>
    public Vector2 Value
    {
        get
        {
            if(SubstitutionMode == KeyboardSubstitution.Wads)
                return new Vector2(Input.GetKey(KeyCode.D) ? 1 : Input.GetKey(KeyCode.A) ? -1 : 0, Input.GetKey(KeyCode.W) ? 1 : Input.GetKey(KeyCode.S) ? -1 : 0);

            if(SubstitutionMode == KeyboardSubstitution.Arrows)
                return new Vector2(Input.GetKey(KeyCode.RightArrow) ? 1 : Input.GetKey(KeyCode.LeftArrow) ? -1 : 0, Input.GetKey(KeyCode.UpArrow) ? 1 : Input.GetKey(KeyCode.DownArrow) ? -1 : 0);

            if(!gameObject.activeInHierarchy)
                return Vector2.zero;

            Vector2 delta = (Foreground.transform.position - Background.transform.position) / Background.transform.lossyScale.x;
            Vector2 Output = new Vector2(delta.x / maxRadius, delta.y / maxRadius);

            if(Mathf.Abs(Output.x) < DeadzoneAxis)
                Output.x = 0;

            if(Mathf.Abs(Output.y) < DeadzoneAxis)
                Output.y = 0;

            if(Output.magnitude < DeadzoneRadius) 
                return Vector2.zero;

            return Output;
        }
    }

    void Awake()
    {
        maxRadius = Background.rectTransform.rect.width * 0.5f - Foreground.rectTransform.rect.width * 0.5f;
        basePosition = Foreground.transform.position;
    }

    public void OnDrag(BaseEventData d)
    {
        PointerEventData data = (PointerEventData)d;

        Foreground.transform.position = data.position;

        if((Foreground.transform.position - Background.transform.position).magnitude > maxRadius * Background.transform.lossyScale.x)
            Foreground.transform.position = Background.transform.position + (Foreground.transform.position - Background.transform.position).normalized * maxRadius * Background.transform.lossyScale.x;
    }

    void Update()
    {
        if(PadElasticity > 0)
        {
            if(!Input.GetMouseButton(0))
                Foreground.transform.position = Vector3.Lerp(Foreground.transform.position, Background.transform.position, PadElasticity * Time.deltaTime);
        }
    }
}
