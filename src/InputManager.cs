/*
 * Turns the primary mouse button into pointer events once per frame in LateUpdate. A press
 * raycasts from the main camera to find the object under the pointer, and drags report that same
 * object with the movement since the last frame. The release reports the object once more before
 * it is cleared. A single instance is kept across scene loads and exposed through Instance.
 */
using UnityEngine;

public class InputManager : MonoBehaviour
{
    private static InputManager m_instance;

    public delegate void PointerDragged(GameObject dragObject, Vector2 currentPosition, Vector2 delta);

    public event PointerDragged OnPointerDrag;

    public delegate void PointerClicked(GameObject clickObject, Vector2 position);

    public event PointerClicked OnPointerPressed;

    public event PointerClicked OnPointerReleased;

    private const int m_mouseButtonId = 0;

    private GameObject m_mouseDragObject;

    private Vector2 m_mouseLastPosition;
    private Vector2 m_previousMousePosition;

    public Vector2 previousMousePosition { get { return m_previousMousePosition; } }

    // Nie jest to najlepsza z metod implementacji singletona, ale Unity jest niekompatybilny gdyż nie można spersonalizować konstruktora klasy.
    public static InputManager Instance
    {
        get
        {
            return m_instance;
        }
    }

    private void Awake()
    {
        DontDestroyOnLoad(this);
        // A second InputManager destroys its own GameObject and throws, so the first instance
        // stays the one returned by Instance.
        if (m_instance != null)
        {
            Destroy(gameObject);
            throw new UnityException("InputManager.Awake() is called second time");
        }
        m_instance = this;
    }

    private void LateUpdate()
    {
        HandleMouse();
    }

    private void HandleMouse()
    {
        // The position is sampled before the button checks, so code that reads it before the next
        // LateUpdate sees the position of the last processed frame.
        m_previousMousePosition = Input.mousePosition;
        if (Input.GetMouseButtonDown(m_mouseButtonId))
        {
            m_mouseLastPosition = Input.mousePosition;
            m_mouseDragObject = GetHoveredObject(m_mouseLastPosition);

            if (OnPointerPressed != null) OnPointerPressed(m_mouseDragObject, m_mouseLastPosition);
        }
        else if (Input.GetMouseButtonUp(m_mouseButtonId))
        {
            if (OnPointerReleased != null) OnPointerReleased(m_mouseDragObject, Input.mousePosition);
            m_mouseDragObject = null;
        }
        else if (Input.GetMouseButton(m_mouseButtonId))
        {
            Vector2 v2_mousePos = Input.mousePosition;

            // Drag fires only when the pointer moved. For example, going from (100, 200) to (110,
            // 195) gives a delta of (10, -5), while a frame without movement fires nothing.
            if (v2_mousePos != m_mouseLastPosition)
            {
                if (OnPointerDrag != null) OnPointerDrag(m_mouseDragObject, v2_mousePos, v2_mousePos - m_mouseLastPosition);
            }

            m_mouseLastPosition = v2_mousePos;
        }
    }

    public static GameObject GetHoveredObject(Vector2 screenPosition)
    {
        if (Camera.main != null)
        {
            Ray ray = Camera.main.ScreenPointToRay(screenPosition);
            RaycastHit hit;
            // Only 3D colliders are hit. Without a main camera or a hit, the result is null.
            if (Physics.Raycast(ray, out hit))
            {
                return hit.collider.gameObject;
            }
            else
            {
                return null;
            }
        }
        else
        {
            return null;
        }
    }
}
