using UnityEngine;

/// <summary>
/// Data component read by other scripts: the piece size and its kind.
/// </summary>
public class Item : MonoBehaviour
{
    /// <summary>
    /// item的大小
    /// </summary>
    public MoveController.ItemType size;
    /// <summary>
    /// 种类
    /// </summary>
    public string type;
}
