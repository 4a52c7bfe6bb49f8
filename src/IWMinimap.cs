using UnityEngine;

/// <summary>
/// The map of the world: an element per container at its cell, and the player's icon. Map
/// coordinates are grid coordinates (cell x_y at (x * CellSize, y * CellSize)) times Scale; the
/// world's shifts are added up so the player's place can be found on it.
/// </summary>
public class IWMinimap : MonoBehaviour
{
    /// <summary>
    /// Shown or hidden as the minimap; the elements are placed under it.
    /// </summary>
    public GameObject Panel;
    public Transform PlayerIcon;
    public float Scale = 0.1f;

    static IWMinimap _instance;

    Vector3 _shift = Vector3.zero;

    public static IWMinimap Instance
    {
        get { return _instance; }
    }

    /// <summary>
    /// How far the world's map is loaded, in percent.
    /// </summary>
    public int Progress
    {
        get { return IWManager.Instance.IsReady() ? 100 : 0; }
    }

    void Awake()
    {
        _instance = this;
    }

    /// <summary>
    /// Places element at the asset of cell x_y with local rotation rot and local position pos.
    /// </summary>
    public void AddMinimapElement(int x, int y, Vector3 rot, Vector3 pos, GameObject element)
    {
        float size = IWManager.Instance.CellSize;
        element.transform.parent = Panel.transform;
        element.transform.localPosition = new Vector3(x * size + pos.x, y * size + pos.z, 0) * Scale;
        element.transform.localRotation = Quaternion.Euler(0, 0, -rot.y);
    }

    public void SetMapShift(Vector3 shift)
    {
        _shift = _shift + shift;
    }

    public bool IsVisible()
    {
        return Panel.activeSelf;
    }

    public void Show(bool show)
    {
        Panel.SetActive(show);
    }

    void Update()
    {
        IWPlayer player = IWPlayer.Instance;
        if (player == null || !Panel.activeSelf)
            return;
        // A world position minus every shift so far is the position on the grid.
        Vector3 p = player.Transf.position - _shift;
        PlayerIcon.localPosition = new Vector3(p.x, p.z, 0) * Scale;
        PlayerIcon.localRotation = Quaternion.Euler(0, 0, -player.Transf.eulerAngles.y);
    }
}
