/*
 * Runs a sliding-block puzzle on a board of 4 columns by 5 rows. Levels come from a JSON resource,
 * pieces are spawned as prefabs from each level's map string, and a touch drag slides one piece
 * along one axis. Board occupancy lives in allPoints, keyed by cell centres two world units apart.
 * After each level load it is rebuilt by InitPoss and then SetPointUsePiece; FindAroundAllPos
 * reads it when a touch starts to fix how far the piece may slide, and CheckPosNew updates it when
 * the touch ends. After each release UpdateMap rewrites NowMap, which OpenTOAI hands to a
 * Huarongdao solver on a worker thread; Update polls for the result and ToAILevel draws it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using LitJson;
using System.Threading;

public class MoveController : MonoBehaviour
{
    /// <summary>
    /// Scales each frame's finger motion, in screen pixels, into world units of drag. A 100-pixel
    /// move in a frame of 1/60 s adds 100 × 0.0167 × 0.3, about 0.5 units, to dragPos.
    /// </summary>
    float mSpeed = 0.3f;
    /// <summary>
    /// Set by the first controller to run Start; any later one destroys its own GameObject.
    /// </summary>
    public static MoveController instance;
    /// <summary>
    /// Cleared while a level is being built and after a win; Update reads no touches while it is
    /// false, and Begin and NextCheckpoint set it again.
    /// </summary>
    bool isController = false;   // 是否启用触摸屏屏操作

    List<Vector2> listV;
    /// <summary>
    /// Receives the message of any exception thrown while ToLoadAd runs.
    /// </summary>
    public Text aaaaaa;
    /// <summary>
    /// Transforms of the pieces on the board now. The loaders fill it, and SetPointUsePiece and
    /// UpdateMap read each piece's Item size, type and position from it.
    /// </summary>
    public List<Transform> Items;
    public GameObject win;
    public Text guaqia;
    /// <summary>
    /// The 2x2 piece of the current level, set when it spawns; the win test in Update compares its
    /// position with (0, -2).
    /// </summary>
    Transform bigItem;
    public Dropdown down;
    public GameObject BeginUI;
    /// <summary>
    /// Index into data of the level in play. LoadScenes sets it from the dropdown, NextCheckpoint
    /// advances it, and changeScenes2 reads that entry's map.
    /// </summary>
    int CheckpointNow;
    string CheckpointNowName;
    public Text steps;
    /// <summary>
    /// Moves that changed a piece's position in this level; it is reset to 0 on every load.
    /// </summary>
    int stepNums;
    public Text WinText;
    public AudioClip pop;
    AudioSource audios;
    public AudioClip pop2;
    /// <summary>
    /// The array under the JSON root's data key. Each entry is read for name and map, and
    /// changeScenes also reads its scene array.
    /// </summary>
    JsonData data;

    /// <summary>
    /// Piece footprint. A piece's transform sits at the centre of its footprint, so a Vertical
    /// piece's centre is one unit from each of its two cell centres and a Big piece's centre is one
    /// unit from each of its four.
    /// </summary>
    public enum ItemType    // 类别
    {
        Samll = 0,          // 小兵(1x1)
        Vertical = 1,       // 竖将(2x1)
        Horizontal = 2,     // 横将(1x2)
        Big = 3,            // 曹操(2x2)
    }

    // Use this for initialization
    void Start()
    {
        // The first instance keeps the static reference. Object.Destroy is deferred to the end of
        // the frame, so the rest of Start still runs on a duplicate.
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Object.Destroy(gameObject);
        }
        
        audios = GetComponent<AudioSource>();

        // The dropdown is filled here, before the saved level index is applied to it below.
        loadjson();

        // The saved value is the data index that changeScenes2 stored. SetValueWithoutNotify moves
        // the selection without firing the dropdown's change callback.
        if (PlayerPrefs.HasKey("level"))
        {
            down.SetValueWithoutNotify(PlayerPrefs.GetInt("level"));
        }
        // Invoke finds ToLoadAd by name and runs it one second later.
        Invoke("ToLoadAd", 1);
    }

    /// <summary>
    /// Calls LoadRewardAd on the Example component of this GameObject. Any exception is caught and
    /// its message shown in aaaaaa, including the null reference when the component is missing, so
    /// nothing propagates out of Invoke.
    /// </summary>
    void ToLoadAd()
    {
        try
        {
            GetComponent<Example>().LoadRewardAd();
        }
        catch(System.Exception e)
        {
            aaaaaa.text = e.Message;
        }
    }

    
    // 开始游戏
    public void Begin()
    {
        // Input stays off while the old pieces are destroyed and the board and occupancy are
        // rebuilt.
        isController = false;
        audios.PlayOneShot(pop2);
        // Hides the start panel and any win panel left from the previous level.
        BeginUI.SetActive(false);
        win.SetActive(false);

        // The level is chosen by the dropdown's caption text, matched against each data entry's
        // name.
        LoadScenes(down.captionText.text);
        // Order matters: InitPoss resets every cell to free, then SetPointUsePiece marks the cells
        // of the pieces LoadScenes just spawned. In the other order the reset would erase the
        // marks and every cell would read as free.
        InitPoss();
        SetPointUsePiece();
        isController = true;
    }

    // 所有点初始化  20个点
    void InitPoss()
    {
        // Keys are the cell centres, row by row from the top-left: x runs -3, -1, 1, 3 and y runs
        // 5, 3, 1, -1, -3. The first key is (-3, 5) and the twentieth is (3, -3).
        allPoints.Clear();
        int xnum = 0;
        int x = -3;
        int y = 5;

        // After x = 3 is added, x becomes 5 and wraps back to -3 one row lower, so five rows of
        // four give the 20 keys.
        while (xnum < 20)
        {
            if (x > 3)
            {
                x = -3;
                y -= 2;             //向下一层
            }
            // Dictionary.Add throws on a key already present, so the Clear above must run before
            // the keys are added again.
            allPoints.Add(new Vector2(x, y), false);
            xnum++;
            x += 2;
        }
    }

    // 检查空地  只在初始化时用一次
    void SetPointUsePiece()
    {
        // Writes go through the indexer, which adds a new key if a position is not one of the grid
        // centres, so every piece must stand exactly on the grid that InitPoss built.
        for (int i = 0; i < Items.Count; i++)
        {
            Transform item = Items[i];

            ItemType type = Items[i].GetComponent<Item>().size;
            switch (type)
            {
                case ItemType.Samll:
                    // A small piece's position is its own cell centre.
                    Vector2 cellPos = item.position;
                    allPoints[cellPos] = true;
                    break;
                case ItemType.Vertical:
                    // A Vertical piece sits between two cells, one unit above and below its
                    // centre. A piece at (-3, 4) covers (-3, 5) and (-3, 3).
                    Vector2 topPos = item.position + new Vector3(0, 1, 0);
                    allPoints[topPos] = true;
                    Vector2 bottomPos = item.position + new Vector3(0, -1, 0);
                    allPoints[bottomPos] = true;
                    break;
                case ItemType.Horizontal:
                    // A Horizontal piece covers the cells one unit to its right and left. At (0,
                    // -3) it covers (1, -3) and (-1, -3).
                    Vector2 rightPos = item.position + new Vector3(1, 0, 0);
                    allPoints[rightPos] = true;
                    Vector2 leftPos = item.position + new Vector3(-1, 0, 0);
                    allPoints[leftPos] = true;
                    break;
                case ItemType.Big:
                    // The big piece's centre lies between four cells. At (0, 4) it covers (-1, 5),
                    // (1, 5), (-1, 3) and (1, 3).
                    Vector2 topRight = item.position + new Vector3(1,1,0);
                    allPoints[topRight] = true;
                    Vector2 bottomLeft = item.position + new Vector3(-1, -1, 0);
                    allPoints[bottomLeft] = true;
                    Vector2 bottomRight = item.position + new Vector3(1, -1, 0);
                    allPoints[bottomRight] = true;
                    Vector2 topLeft = item.position + new Vector3(-1, 1, 0);
                    allPoints[topLeft] = true;
                    break;
            }
        }
    }

    /// <summary>
    /// Piece under the current touch, or null. It is set on Began and cleared on Ended and
    /// Canceled; FixedUpdate moves it while it is set.
    /// </summary>
    Transform NowItem;
    float StartTime = 0;
    Vector2 touchStart;
    /// <summary>
    /// Where the piece stood when the touch began. The drag clamp, the rounding on release and
    /// every snap back are measured from it.
    /// </summary>
    Vector3 startPos;
    /// <summary>
    /// Target position built from the drag. FixedUpdate moves the piece there, so the piece lags
    /// the finger.
    /// </summary>
    Vector3 dragPos;
    /// <summary>
    /// Touch position at the previous event, so each Moved event can take only that frame's motion.
    /// </summary>
    Vector2 lastMouse;

    /// <summary>
    /// Follows the first touch through its phases to drag and drop one piece, then, apart from
    /// input, polls for the solver's result every frame.
    /// </summary>
    void Update()
    {
        // Only the first touch is followed; any further fingers are ignored.
        if(isController && Input.touchCount > 0)
        {
            Touch touch = Input.touches[0];
            switch (touch.phase)
            {
                // 鼠标按下
                case TouchPhase.Began:
                    {
                        // A 2D raycast with a zero direction returns the collider at the touched
                        // point, so a piece is picked only if its collider covers the touched
                        // world position.
                        RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(touch.position), Vector2.zero);

                        if (hit.collider != null)
                        {
                            NowItem = hit.transform;

                            startPos = NowItem.transform.position;
                            dragPos = NowItem.transform.position;
                            touchStart = touch.position;

                            // Reach is measured once per touch from the occupancy at that moment.
                            // The drag is then clamped to it, and on release the move is applied
                            // without another check.
                            FindAroundAllPos(NowItem.GetComponent<Item>().size, NowItem.transform.position);

                            // Seeds the per-frame motion so the first Moved event measures from
                            // the touch-down point.
                            lastMouse = touch.position;

                        }
                    }
                    break;
                // 鼠标移动
                case TouchPhase.Moved:
                    {
                        if (NowItem != null)
                        {
                            // drag is the total since the touch began and picks the axis; frameDrag
                            // is only this frame's motion and sets the step size, so the axis can
                            // switch mid-drag while the piece still moves smoothly.
                            Vector2 drag = touch.position - touchStart;
                            
                            Vector2 frameDrag = touch.position - lastMouse;
                            lastMouse = touch.position;

                            // 横向移动
                            if (Mathf.Abs(drag.x) > Mathf.Abs(drag.y))
                            {
                                // 物体移动
                                dragPos += new Vector3(frameDrag.x, 0, 0) * Time.deltaTime * mSpeed;

                                // Locking y to startPos.y keeps the piece on its row, even if the
                                // drag went vertical earlier in the same touch.
                                dragPos = new Vector3(dragPos.x, startPos.y, 0);
                                // xMoveRange.x is the leftward reach (0 or negative) and .y the
                                // rightward reach. With startPos.x = -1 and xMoveRange = (-2, 4),
                                // x stays between -3 and 3.
                                if (dragPos.x > xMoveRange.y + startPos.x)
                                {
                                    dragPos = new Vector3(xMoveRange.y + startPos.x, dragPos.y, 0);
                                }
                                else if (dragPos.x < xMoveRange.x + startPos.x)
                                {
                                    dragPos = new Vector3(xMoveRange.x + startPos.x, dragPos.y, 0);
                                }
                            }
                            // 纵向移动
                            else
                            {
                                // The same rules on the vertical axis: x is held at startPos.x,
                                // and yMoveRange.x gives the downward reach and .y the upward
                                // reach.
                                dragPos += new Vector3(0, frameDrag.y, 0) * Time.deltaTime * mSpeed;
                                dragPos = new Vector3(startPos.x, dragPos.y, 0);
                                if (dragPos.y > yMoveRange.y + startPos.y)
                                {
                                    dragPos = new Vector3(dragPos.x, yMoveRange.y + startPos.y, 0);
                                }
                                else if (dragPos.y < yMoveRange.x + startPos.y)
                                {
                                    dragPos = new Vector3(dragPos.x, yMoveRange.x + startPos.y, 0);
                                }
                            }
                        }
                    }
                    break;
                // 鼠标取消
                case TouchPhase.Canceled:
                    {
                        // A cancelled drag puts the piece back where the touch picked it up.
                        if (NowItem != null)
                        {
                            // Occupancy only changes on Ended, so restoring the position is all a
                            // cancel needs.
                            NowItem.position = startPos;
                        }
                        NowItem = null;
                    }
                    break;
                // 鼠标抬起
                case TouchPhase.Ended:
                    {
                        // The offset below uses the piece's real position, not dragPos.
                        // FixedUpdate moves the piece only once dragPos is more than 0.3 away, so
                        // a drag shorter than that leaves the offset at zero and ends in the final
                        // snap back.
                        if (NowItem != null)
                        {
                            // 移到一个格子为1单位 取整
                            Vector3 offset = NowItem.position - startPos;

                            // Moved keeps one coordinate of dragPos at startPos, so at most one
                            // axis of the offset is nonzero here.
                            if (Mathf.Abs(offset.x) != 0)
                            {
                                // 向右移
                                if (offset.x > 0)
                                {
                                    // Rounds to whole cells of 2 units, with a 0.4-unit threshold.
                                    // Offset 0.35 gives 1.95 / 2 = 0.975, zero cells; 0.5 gives
                                    // 1.05, one cell; 2.5 gives 2.05, two cells. The drag is
                                    // clamped to a reach that is a multiple of 2, so the result
                                    // never goes past it: offset 4 gives 2.8, two cells.
                                    int cells = (int)((offset.x + 1.6f) / 2);
                                    Vector2 target = startPos + new Vector3(cells * 2, 0, 0);
                                    // A zero-cell result makes target equal startPos, which
                                    // CheckPosNew refuses. The piece then snaps back, and no step
                                    // or sound follows.
                                    if (CheckPosNew(NowItem.GetComponent<Item>().size, startPos, target))
                                    {
                                        // Only a move that CheckPosNew accepts plays the sound and
                                        // adds a step; the label is rebuilt from stepNums each
                                        // time.
                                        NowItem.position = target;
                                        audios.PlayOneShot(pop);
                                        stepNums++;
                                        steps.text = "步数:" + stepNums;
                                    }
                                    else
                                    {
                                        NowItem.position = startPos;
                                    }
                                }
                                else
                                {
                                    // The cast to int truncates toward zero, so subtracting 1.6
                                    // mirrors the rightward rounding: offset -0.5 gives -2.1 / 2 =
                                    // -1.05, one cell left, and -0.3 gives -0.95, zero cells.
                                    int cells = (int)((offset.x - 1.6f) / 2);
                                    Vector2 target = startPos + new Vector3(cells * 2, 0, 0);
                                    if (CheckPosNew(NowItem.GetComponent<Item>().size, startPos, target))
                                    {
                                        NowItem.position = target;
                                        audios.PlayOneShot(pop);
                                        stepNums++;
                                        steps.text = "步数:" + stepNums;
                                    }
                                    else
                                    {
                                        NowItem.position = startPos;
                                    }
                                }
                            }
                            else if (Mathf.Abs(offset.y) != 0)
                            {
                                // ↑
                                if (offset.y > 0)
                                {
                                    // Upward moves use the same rounding as rightward ones, with
                                    // positive y meaning up.
                                    int cells = (int)((offset.y + 1.6f) / 2);
                                    Vector2 target = startPos + new Vector3(0, cells * 2, 0);
                                    if (CheckPosNew(NowItem.GetComponent<Item>().size, startPos, target))
                                    {
                                        NowItem.position = target;
                                        audios.PlayOneShot(pop);
                                        stepNums++;
                                        steps.text = "步数:" + stepNums;
                                    }
                                    else
                                    {
                                        NowItem.position = startPos;
                                    }
                                }
                                // ↓
                                else
                                {
                                    // Downward moves truncate toward zero like leftward ones:
                                    // offset -2.5 gives -2.05, two cells down.
                                    int cells = (int)((offset.y - 1.6f) / 2);
                                    Vector2 target = startPos + new Vector3(0, cells * 2, 0);
                                    if (CheckPosNew(NowItem.GetComponent<Item>().size, startPos, target))
                                    {
                                        NowItem.position = target;
                                        audios.PlayOneShot(pop);
                                        stepNums++;
                                        steps.text = "步数:" + stepNums;
                                    }
                                    else
                                    {
                                        NowItem.position = startPos;
                                    }
                                }
                            }
                            else
                            {
                                // Neither axis moved, so the piece goes back exactly to startPos.
                                NowItem.position = startPos;
                            }
                            
                            NowItem = null;
                            // The win test runs after every release, whether or not anything
                            // moved. (0, -2) puts the big piece across the two middle columns of
                            // the bottom two rows. Exact float comparison works because after the
                            // snap above positions are built only from whole numbers.
                            if (bigItem.position.x == 0 && bigItem.position.y == -2)
                            {
                                // The win panel shows the level name and step count; input then
                                // stays off until Begin or NextCheckpoint turns it back on.
                                WinText.text = "恭喜通关:\n" + CheckpointNowName + "\n您的步数为:" + stepNums + "\n\n<color=red>曹孟德一笑而过</color>";
                                win.SetActive(true);
                                isController = false;
                            }

                            // Refreshes NowMap from the pieces as they now stand, so a later
                            // solver run starts from the current board.
                            UpdateMap();
                        }
                    }
                    break;
            }
        }

        // Polls the worker thread started by OpenTOAI. The results are handled here because Update
        // runs on Unity's main thread, the only thread allowed to change GameObjects and UI.
        if(IsAi)
        {
            // A null list from the solver is handled as no solution: the loading view and AI panel
            // are hidden and the AI button shown again.
            if(NowAIlist == null)
            {
                print("无解*********************************************");
                IsAi = false;
                UILoading.SetActive(false);
                AIbutton.SetActive(true);
                AIPanel.SetActive(false);
                Invoke("ToLoadAd", 1);
            }
            else if (NowAIlist.Count > 0)
            {
                childThread.Abort();
                // OpenTOAI stored an empty list, so a count above zero means the worker has stored
                // its result; while the list stays empty, this check repeats every frame. Display
                // starts at the list's last entry.
                AInum = NowAIlist.Count - 1;
                ToAILevel(AInum);
                UILoading.SetActive(false);
                Invoke("ToLoadAd", 1);
                IsAi = false;
            }
        }
    }

    /// <summary>
    /// Moves the dragged piece to dragPos on the physics step, but only when the gap is over 0.3
    /// units, so smaller changes leave it where it is. Ended reads this real position, not dragPos.
    /// </summary>
    void FixedUpdate()
    {
        if (NowItem != null && Vector3.Distance(NowItem.position, dragPos) > 0.3f)
        {
            NowItem.position = dragPos;
        }
    }


    /// <summary>
    /// 为AI服务
    /// </summary>
    void UpdateMap()
    {
        // Maps board index to piece mark. Add throws if two pieces claim the same index, so the
        // pieces must not overlap.
        Dictionary<int, string> cells = new Dictionary<int, string>();
        string map = "";
        for (int i = 0; i < Items.Count; i++)
        {
            
            ItemType type = Items[i].GetComponent<Item>().size;
            string mark = Items[i].GetComponent<Item>().type;
            Vector2 pos = Items[i].position;
         
            int index = 0;
            switch (type)
            {
                case ItemType.Samll:
                    // Index is row × 4 + column, with row = (5 − y) / 2 and column = (x + 3) / 2.
                    // The cell (1, 1) is row 2, column 2, giving index 10; (3, -3) gives 19.
                    index = -((int)pos.y - 5) / 2 * 4 + ((int)pos.x + 3) / 2;
                    cells.Add(index, mark);
                    break;
                case ItemType.Vertical:
                    // Shifts to the piece's top cell; its second cell is one row lower, at index +
                    // 4.
                    pos = pos + new Vector2(0, 1);
                    index = -((int)pos.y - 5) / 2 * 4 + ((int)pos.x + 3) / 2;
                    cells.Add(index, mark);
                    cells.Add(index + 4, mark);
                    break;
                case ItemType.Horizontal:
                    // Shifts to the left cell; the right cell follows at index + 1.
                    pos = pos + new Vector2(-1, 0);
                    index = -((int)pos.y - 5) / 2 * 4 + ((int)pos.x + 3) / 2;
                    cells.Add(index, mark);
                    cells.Add(index + 1, mark);
                    break;
                case ItemType.Big:
                    // Shifts to the top-left cell; the block covers index, index + 1, index + 4
                    // and index + 5.
                    pos = pos + new Vector2(-1, 1);
                    index = -((int)pos.y - 5) / 2 * 4 + ((int)pos.x + 3) / 2;
                    cells.Add(index, mark);
                    cells.Add(index + 1, mark);
                    cells.Add(index + 4, mark);
                    cells.Add(index + 5, mark);
                    break;
            }
        }
        // Writes the 20 cells in row-major order, with a space for each free cell. The string has
        // 20 characters only when each mark is a single character, as changeScenes2 makes them.
        for (int i = 0; i < 20; i++)
        {
            string cell = "";
            if(cells.TryGetValue(i,out cell))
            {
                map += cell;
            }
            else
            {
                map += " ";
            }
        }
        NowMap = map;
    }


    /// <summary>
    /// Reach from startPos along x. Component x holds the leftward limit (0 or a negative multiple
    /// of 2) and y the rightward limit; FindAroundAllPos sets it and the drag clamp in Update reads
    /// it.
    /// </summary>
    Vector2 xMoveRange = new Vector2(0, 0);
    /// <summary>
    /// Reach along y: component x is the downward limit (0 or negative) and y the upward limit.
    /// </summary>
    Vector2 yMoveRange = new Vector2(0, 0);
    /// <summary>
    /// 查找所有周边能到达的最大位置
    /// </summary>
    /// <param name="type"></param>
    /// <param name="pos"></param>
    void FindAroundAllPos(ItemType type, Vector2 pos)
    {
        // Both ranges reset so that a piece blocked on a side gets zero reach there.
        xMoveRange = new Vector2(0, 0);
        yMoveRange = new Vector2(0, 0);

        // Neighbouring cell centres are 2 units apart.
        Vector2 rightPos = pos + new Vector2(2, 0);
        Vector2 leftPos = pos + new Vector2(-2, 0);
        Vector2 topPos = pos + new Vector2(0,2);
        Vector2 bottomPos = pos + new Vector2(0, -2);
        // For the big piece, each probe point is moved one more unit out, to three units from its
        // centre, the middle of the column or row it would slide into. That two-cell edge is then
        // tested as a Vertical or Horizontal piece would be: from (0, 4), rightPos (3, 4) tests
        // (3, 5) and (3, 3).
        if (type == ItemType.Big)
        {
            rightPos += new Vector2(1, 0);
            leftPos += new Vector2(-1, 0);
            topPos += new Vector2(0, 1);
            bottomPos += new Vector2(0, -1);

            // Each direction tests one step, then keeps stepping two units until a cell is taken
            // or the probe leaves the board. The bounds test in CheckPos ends the loop within
            // three steps on a board four cells wide, well inside its 6 passes.
            if (CheckPos(ItemType.Vertical, rightPos ,true,true))
            {
                xMoveRange += new Vector2(0, 2);
               
                for (int i = 0; i < 6; i++)
                {
                    
                    rightPos += new Vector2(2,0);

                    type = ItemType.Vertical;
                    if (!CheckPos(type, rightPos, true, true))
                    {
                        break;
                    }
                    xMoveRange += new Vector2(0, 2);
                }
            }
            // Leftward reach builds up in xMoveRange.x as negative numbers.
            if (CheckPos(ItemType.Vertical, leftPos ,true,false))
            {
                xMoveRange += new Vector2(-2, 0);

                for (int i = 0; i < 6; i++)
                {
                    leftPos += new Vector2(-2, 0);
                    type = ItemType.Vertical;
                    if (!CheckPos(type, leftPos, true, false))
                    {
                        break;
                    }
                    xMoveRange += new Vector2(-2, 0);
                }
            }
            // Upward probes test the row above as a Horizontal pair: from (0, 4), topPos (0, 7)
            // fails the bounds test, so the reach stays 0.
            if (CheckPos(ItemType.Horizontal, topPos, false, true))
            {
                yMoveRange += new Vector2(0, 2);

                for (int i = 0; i < 6; i++)
                {
                    topPos += new Vector2(0, 2);
                    type = ItemType.Horizontal;
                    if (!CheckPos(type, topPos, false, true))
                    {
                        break;
                    }
                    yMoveRange += new Vector2(0, 2);
                }
            }
            // Downward reach also goes into the x component, yMoveRange.x, as negative numbers.
            if (CheckPos(ItemType.Horizontal, bottomPos, false, false))
            {
                yMoveRange += new Vector2(-2, 0);
                
                for (int i = 0; i < 6; i++)
                {
                    bottomPos += new Vector2(0, -2);
                    type = ItemType.Horizontal;
                    if (!CheckPos(type, bottomPos, false, false))
                    {
                        break;
                    }
                    yMoveRange += new Vector2(-2, 0);
                }
            }
        }
        else
        {
            // Other pieces probe their full new centre with their own type, and CheckPos tests
            // only the cells that a one-step move would newly cover. A small piece at (-1, 1),
            // with (1, 1) and (3, 1) free, gets rightward reach 4; the probe at (5, 1) fails the
            // bounds test.
            if (CheckPos(type, rightPos, true, true))
            {
                xMoveRange += new Vector2(0, 2);
                
                for (int i = 0; i < 6; i++)
                {
                    rightPos += new Vector2(2, 0);
                    
                    if (!CheckPos(type, rightPos, true, true))
                    {
                        break;
                    }
                    xMoveRange += new Vector2(0, 2);
                }
            }
            if (CheckPos(type, leftPos, true, false))
            {
                xMoveRange += new Vector2(-2, 0);
                
                for (int i = 0; i < 6; i++)
                {
                    leftPos += new Vector2(-2, 0);

                    if (!CheckPos(type, leftPos, true, false))
                    {
                        break;
                    }
                    xMoveRange += new Vector2(-2, 0);
                }
            }

            if (CheckPos(type, topPos, false, true))
            {
                yMoveRange += new Vector2(0, 2);
                
                for (int i = 0; i < 6; i++)
                {
                    topPos += new Vector2(0, 2);

                    if (!CheckPos(type, topPos, false, true))
                    {
                        break;
                    }
                    yMoveRange += new Vector2(0, 2);
                }
            }
            if (CheckPos(type, bottomPos, false, false))
            {
                yMoveRange += new Vector2(-2, 0);
                
                for (int i = 0; i < 6; i++)
                {
                    bottomPos += new Vector2(0, -2);
                    if (!CheckPos(type, bottomPos, false, false))
                    {
                        break;
                    }
                    yMoveRange += new Vector2(-2, 0);
                }
            }
        }
    }
    
    /// <summary>
    /// 检查这个位置是否在地图内，且没有被占用
    /// </summary>
    /// <param name="type"></param>
    /// <param name="toPos">移动到的位置</param>
    /// <param name="isH">是否横向移动</param>
    /// <param name="isTrue">移动的方向： 是 向右or上  否 向左or下</param>
    /// <returns>是否可以到达</returns>
    bool CheckPos(ItemType type, Vector2 toPos,bool isH,bool isTrue)
    {
        // Bounds apply to the candidate centre, with 0.1 to spare: x from -3 to 3 and y from -3 to
        // 5. A centre off the board fails before any lookup; reading the dictionary indexer with a
        // missing key would throw KeyNotFoundException.
        if (toPos.x > 3.1f || toPos.x < -3.1f || toPos.y > 5.1 || toPos.y < -3.1)
        {
            return false;
        }

        switch (type)
        {
            case ItemType.Samll:
                if (!allPoints[toPos])
                {
                    return true;
                }
                break;
            // Moving sideways, both new cells of a Vertical piece must be free. Moving along its
            // length, only the leading cell is new, because the other was its old cell or a cell
            // checked by the step before.
            case ItemType.Vertical:
                if (isH)
                {
                    if (!allPoints[toPos + new Vector2(0, 1)] && !allPoints[toPos + new Vector2(0, -1)])
                    {
                        return true;
                    }
                }
                else
                {
                    if (isTrue)
                    {
                        if (!allPoints[toPos + new Vector2(0, 1)])
                        {
                            return true;
                        }
                    }
                    else
                    {
                        if (!allPoints[toPos + new Vector2(0, -1)])
                        {
                            return true;
                        }
                    }
                }
                break;
            // Mirror of the Vertical case: along its length only the leading cell is tested,
            // across it both new cells.
            case ItemType.Horizontal:
                if (isH)
                {
                    if (isTrue)
                    {
                        if (!allPoints[toPos + new Vector2(1, 0)])
                        {
                            return true;
                        }
                    }
                    else
                    {
                        if (!allPoints[toPos + new Vector2(-1, 0)])
                        {
                            return true;
                        }
                    }
                }
                else
                {
                    if (!allPoints[toPos + new Vector2(1, 0)] && !allPoints[toPos + new Vector2(-1, 0)])
                    {
                        return true;
                    }
                }
                break;
            // For a Big piece, only the two cells of the leading edge are tested, picked by
            // direction. FindAroundAllPos probes big pieces through the Vertical and Horizontal
            // cases instead.
            case ItemType.Big:
                if (isH)
                {
                    if (isTrue)
                    {
                        if (!allPoints[toPos + new Vector2(1, 1)] && !allPoints[toPos + new Vector2(1, -1)])
                        {
                            return true;
                        }
                    }
                    else
                    {
                        if (!allPoints[toPos + new Vector2(-1, 1)] && !allPoints[toPos + new Vector2(-1, -1)])
                        {
                            return true;
                        }
                    }
                }
                else
                {
                    if (isTrue)
                    {
                        if (!allPoints[toPos + new Vector2(1, 1)] && !allPoints[toPos + new Vector2(-1, 1)])
                        {
                            return true;
                        }
                    }
                    else
                    {
                        if (!allPoints[toPos + new Vector2(1, -1)] && !allPoints[toPos + new Vector2(-1, -1)])
                        {
                            return true;
                        }
                    }
                }
                break;
        }
        return false;
    }

    /// <summary>
    /// Moves a piece's occupancy from pos to toPos for any distance along one axis, without
    /// checking the target; the caller relies on the range computed at touch start. A snap back to
    /// pos is no move.
    /// </summary>
    bool CheckPosNew(ItemType type, Vector2 pos, Vector2 toPos)
    {
        if (pos == toPos)
        {
            return false;
        }
        // Old cells are cleared before new ones are set, because the two sets can overlap. A
        // Vertical piece moving from (x, 2) to (x, 0) frees (x, 3) and (x, 1), then takes (x, 1)
        // and (x, -1), leaving (x, 1) taken; in the other order (x, 1) would end up free.
        switch (type)
        {
            case ItemType.Samll:
                allPoints[pos] = false;
                allPoints[toPos] = true;
                break;
            case ItemType.Vertical:
                allPoints[pos + new Vector2(0, 1)] = false;
                allPoints[pos + new Vector2(0, -1)] = false;

                allPoints[toPos + new Vector2(0, 1)] = true;
                allPoints[toPos + new Vector2(0, -1)] = true;
                break;
            case ItemType.Horizontal:
                allPoints[pos + new Vector2(1, 0)] = false;
                allPoints[pos + new Vector2(-1, 0)] = false;

                allPoints[toPos + new Vector2(1, 0)] = true;
                allPoints[toPos + new Vector2(-1, 0)] = true;
                break;
            case ItemType.Big:
                allPoints[pos + new Vector2(1, 1)] = false;
                allPoints[pos + new Vector2(1, -1)] = false;
                allPoints[pos + new Vector2(-1, 1)] = false;
                allPoints[pos + new Vector2(-1, -1)] = false;

                allPoints[toPos + new Vector2(1, 1)] = true;
                allPoints[toPos + new Vector2(1, -1)] = true;
                allPoints[toPos + new Vector2(-1, 1)] = true;
                allPoints[toPos + new Vector2(-1, -1)] = true;
                break;
        }
        return true;
    }

    /// <summary>
    /// Checks a one-cell horizontal move from pos to toPos and, if it is free, applies it to
    /// allPoints: the leading cells are taken and the trailing ones freed. The sign of num gives
    /// the direction. These partial updates hold only when toPos is exactly two units from pos, so
    /// the cell shared by the old and new places stays taken.
    /// </summary>
    bool CheckPosx(ItemType type, Vector2 pos, Vector2 toPos, float num)
    {
        if (toPos.x > 3.1f || toPos.x < -3.1f || toPos.y > 5.1 || toPos.y < -3.1)
        {
            return false;
        }

        switch (type)
        {
            case ItemType.Samll:
                if (!allPoints[toPos])
                {
                    allPoints[toPos] = true;
                    allPoints[pos] = false;
                    return true;
                }
                break;
            // Moving sideways, a Vertical piece leaves both of its cells, so both pairs change.
            case ItemType.Vertical:
                if (!allPoints[toPos + new Vector2(0, 1)] && !allPoints[toPos + new Vector2(0, -1)])
                {
                    allPoints[toPos + new Vector2(0, 1)] = true;
                    allPoints[toPos + new Vector2(0, -1)] = true;

                    allPoints[pos + new Vector2(0, 1)] = false;
                    allPoints[pos + new Vector2(0, -1)] = false;
                    return true;
                }
                break;
            case ItemType.Horizontal:
                // Moving right, a Horizontal piece at (-2, y) going to (0, y) takes (1, y) and
                // frees (-3, y); (-1, y) stays taken.
                if (num > 0)
                {
                    if (!allPoints[toPos + new Vector2(1, 0)])
                    {
                        allPoints[toPos + new Vector2(1, 0)] = true;

                        allPoints[pos + new Vector2(-1, 0)] = false;
                        return true;
                    }
                }
                else
                {
                    if (!allPoints[toPos + new Vector2(-1, 0)])
                    {
                        allPoints[toPos + new Vector2(-1, 0)] = true;
                        allPoints[pos + new Vector2(1, 0)] = false;
                        return true;
                    }
                }
                break;
            case ItemType.Big:
                if(num > 0)
                {
                    if (!allPoints[toPos + new Vector2(1, 1)] && !allPoints[toPos + new Vector2(1, -1)])
                    {
                        allPoints[toPos + new Vector2(1, 1)] = true;
                        allPoints[toPos + new Vector2(1, -1)] = true;
                        allPoints[pos + new Vector2(-1, 1)] = false;
                        allPoints[pos + new Vector2(-1, -1)] = false;
                        return true;
                    }
                }
                else
                {
                    if (!allPoints[toPos + new Vector2(-1, 1)] && !allPoints[toPos + new Vector2(-1, -1)])
                    {
                        allPoints[toPos + new Vector2(-1, 1)] = true;
                        allPoints[toPos + new Vector2(-1, -1)] = true;
                        allPoints[pos + new Vector2(1, 1)] = false;
                        allPoints[pos + new Vector2(1, -1)] = false;
                        return true;
                    }
                }
                break;
        }
        return false;
    }

    /// <summary>
    /// Vertical counterpart of CheckPosx, with num &gt; 0 meaning up. A Horizontal piece changes
    /// both of its cells, while Vertical and Big pieces change only their leading and trailing
    /// cells.
    /// </summary>
    bool CheckPosy(ItemType type, Vector2 pos, Vector2 toPos, float num)
    {
        if (toPos.x > 3.1f || toPos.x < -3.1f || toPos.y > 5.1 || toPos.y < -3.1)
        {
            return false;
        }

        switch (type)
        {
            case ItemType.Samll:
                if (!allPoints[toPos])
                {
                    allPoints[toPos] = true;
                    allPoints[pos] = false;
                    return true;
                }
                break;
            case ItemType.Vertical:
                if (num > 0)
                {
                    if (!allPoints[toPos + new Vector2(0, 1)])
                    {
                        allPoints[toPos + new Vector2(0, 1)] = true;
                        allPoints[pos + new Vector2(0, -1)] = false;
                        return true;
                    }
                }
                else
                {
                    if (!allPoints[toPos + new Vector2(0, -1)])
                    {
                        allPoints[toPos + new Vector2(0, -1)] = true;
                        allPoints[pos + new Vector2(0, 1)] = false;
                        return true;
                    }
                }
                break;
            case ItemType.Horizontal:
                if (!allPoints[toPos + new Vector2(1, 0)] && !allPoints[toPos + new Vector2(-1, 0)])
                {
                    allPoints[toPos + new Vector2(1, 0)] = true;
                    allPoints[toPos + new Vector2(-1, 0)] = true;
                    allPoints[pos + new Vector2(1, 0)] = false;
                    allPoints[pos + new Vector2(-1, 0)] = false;
                    return true;
                }
                break;
            case ItemType.Big:
                if (num > 0)
                {
                    if (!allPoints[toPos + new Vector2(1, 1)] && !allPoints[toPos + new Vector2(-1, 1)])
                    {
                        allPoints[toPos + new Vector2(1, 1)] = true;
                        allPoints[toPos + new Vector2(-1, 1)] = true;
                        allPoints[pos + new Vector2(1, -1)] = false;
                        allPoints[pos + new Vector2(-1, -1)] = false;
                        return true;
                    }
                }
                else
                {
                    if (!allPoints[toPos + new Vector2(1, -1)] && !allPoints[toPos + new Vector2(-1, -1)])
                    {
                        allPoints[toPos + new Vector2(1, -1)] = true;
                        allPoints[toPos + new Vector2(-1, -1)] = true;
                        allPoints[pos + new Vector2(1, 1)] = false;
                        allPoints[pos + new Vector2(-1, 1)] = false;
                        return true;
                    }
                }
                break;
        }
        return false;
    }

    /// <summary>
    /// Sprites for each piece mark, in the row-major order in which the piece's cells appear in a
    /// map string. Big: top-left, top-right, bottom-left, bottom-right; vertical: top then bottom;
    /// horizontal: left then right; small: its whole sprite. ToAILevel depends on this order.
    /// </summary>
    Dictionary<string, List<Sprite>> imgs = new Dictionary<string, List<Sprite>>();

    // 启动前端
    void LoadScenes(string levelName)
    {
        // Destroy takes effect at the end of the frame, but Items is emptied at once, so the
        // occupancy pass that follows sees only the new pieces.
        for(int i =0;i<Items.Count;i++)
        {
            Destroy(Items[i].gameObject);
        }
        Items.Clear();

        // Each entry whose name equals levelName is loaded; a name that matches nothing leaves the
        // board with no pieces.
        for(int i = 0;i<data.Count;i++)
        {
            if(data[i]["name"].ToString() == levelName)
            {
                CheckpointNow = i;
                changeScenes2(i);
            }
        }
    }

    // 正常的
    void changeScenes(int num)
    {
        // Builds a level from its scene array. Each entry gives a type code, an "x,y" centre and
        // an img key; type 1 is the big piece, 2 vertical, 3 horizontal, 4 small. imgs is emptied
        // first because Add throws on a key already present, so img keys must also differ within a
        // level.
        imgs.Clear();
        NowMap = data[CheckpointNow]["map"].ToString();

        AIbutton.SetActive(true);
        AIPanel.SetActive(false);

        stepNums = 0;
        steps.text = "步数:" + stepNums;

        CheckpointNowName = data[num]["name"].ToString();
        guaqia.text = "关卡:" + CheckpointNowName;
        PlayerPrefs.SetInt("level", num);

        int generalCount = 0;
        for (int i = 0; i < data[num]["scene"].Count; i++)
        {
            string type = data[num]["scene"][i]["type"].ToString();
            string pos = data[num]["scene"][i]["position"].ToString();
            string yy = data[num]["scene"][i]["img"].ToString();
            // The position text is split on its comma; int.Parse throws on any part that is not a
            // whole number.
            int posx = int.Parse(pos.Split(',')[0]);
            int posy = int.Parse(pos.Split(',')[1]);
            GameObject go = null;
            switch (type)
            {
                case "1":
                    go = Instantiate(Resources.Load("caocao")) as GameObject;
                    go.transform.position = new Vector3(posx, posy, 0);
                    bigItem = go.transform;
                    List<Sprite> xxStr = new List<Sprite>();

                    // Cuts the texture into quarters with GetPixels, which needs a texture that is
                    // readable on the CPU. Unity counts pixel rows from the bottom, so the blocks
                    // read from height / 2 − 1 are the upper quarters.
                    Texture2D texture0 = go.GetComponent<SpriteRenderer>().sprite.texture;
                    int cwidth = texture0.width;
                    int cheight = texture0.height;

                    Texture2D myTexture01 = new Texture2D(cwidth / 2, cheight / 2);
                    myTexture01.SetPixels(0, 0, cwidth / 2, cheight / 2, texture0.GetPixels(0, cheight / 2 - 1, cwidth / 2, cheight / 2));
                    myTexture01.Apply();
                    Sprite spr01 = Sprite.Create(myTexture01, new Rect(new Vector2(0, 0), new Vector2(cwidth / 2, cheight / 2)), new Vector2(0.5f, 0.5f));

                    Texture2D myTexture02 = new Texture2D(cwidth / 2, cheight / 2);
                    myTexture02.SetPixels(0, 0, cwidth / 2, cheight / 2, texture0.GetPixels(cwidth / 2 - 1, cheight / 2 - 1, cwidth / 2, cheight / 2));
                    myTexture02.Apply();
                    Sprite spr02 = Sprite.Create(myTexture02, new Rect(new Vector2(0, 0), new Vector2(cwidth / 2, cheight / 2)), new Vector2(0.5f, 0.5f));

                    Texture2D myTexture03 = new Texture2D(cwidth / 2, cheight / 2);
                    myTexture03.SetPixels(0, 0, cwidth / 2, cheight / 2, texture0.GetPixels(0, 0, cwidth / 2, cheight / 2));
                    myTexture03.Apply();
                    Sprite spr03 = Sprite.Create(myTexture03, new Rect(new Vector2(0, 0), new Vector2(cwidth / 2, cheight / 2)), new Vector2(0.5f, 0.5f));

                    Texture2D myTexture04 = new Texture2D(cwidth / 2, cheight / 2);
                    myTexture04.SetPixels(0, 0, cwidth / 2, cheight / 2, texture0.GetPixels(cwidth / 2 - 1, 0, cwidth / 2, cheight / 2));
                    myTexture04.Apply();
                    Sprite spr04 = Sprite.Create(myTexture04, new Rect(new Vector2(0, 0), new Vector2(cwidth / 2, cheight / 2)), new Vector2(0.5f, 0.5f));

                    xxStr.Add(spr01);
                    xxStr.Add(spr02);
                    xxStr.Add(spr03);
                    xxStr.Add(spr04);
                    imgs.Add(yy, xxStr);
                    go.GetComponent<Item>().type = yy;
                    break;
                case "2":
                    // generalCount picks one of five prefabs and is shared with type 3. A sixth
                    // two-cell piece matches no case and leaves go null for the Items.Add below.
                    switch(generalCount)
                    {
                        case 0:
                            go = Instantiate(Resources.Load("huangzhong_v")) as GameObject;

                            go.transform.position = new Vector3(posx, posy, 0);
               
                            List<Sprite> xxStr1 = new List<Sprite>();
                            Texture2D texture1 = go.GetComponent<SpriteRenderer>().sprite.texture;
                            int twidth = texture1.width;
                            int theight = texture1.height;

                            // Upper half first, then lower, to follow the top-then-bottom order of
                            // the piece's cells in a map.
                            Texture2D myTexture11 = new Texture2D(twidth, theight / 2);
                            myTexture11.SetPixels(0, 0, twidth, theight / 2, texture1.GetPixels(0, theight / 2 - 1, twidth, theight / 2));
                            myTexture11.Apply();
                            Sprite spr1 =  Sprite.Create(myTexture11, new Rect(new Vector2(0, 0), new Vector2(twidth, theight / 2)),new Vector2(0.5f,0.5f));

                            Texture2D myTexture22 = new Texture2D(twidth, theight / 2);
                            myTexture22.SetPixels(0, 0, twidth, theight / 2, texture1.GetPixels(0, 0, twidth, theight / 2));
                            myTexture22.Apply();
                            Sprite spr2 = Sprite.Create(myTexture22, new Rect(new Vector2(0, 0), new Vector2(twidth, theight / 2)), new Vector2(0.5f, 0.5f));

                            xxStr1.Add(spr1);
                            xxStr1.Add(spr2);
                            imgs.Add(yy, xxStr1);
                            go.GetComponent<Item>().type = yy;
                            break;
                        case 1:
                            go = Instantiate(Resources.Load("machao_v")) as GameObject;
                            go.transform.position = new Vector3(posx, posy, 0);
                            
                            List<Sprite> xxStr2 = new List<Sprite>();
                            Texture2D texture2 = go.GetComponent<SpriteRenderer>().sprite.texture;
                            int twidth2 = texture2.width;
                            int theight2 = texture2.height;

                            Texture2D myTexture13 = new Texture2D(twidth2, theight2 / 2);
                            myTexture13.SetPixels(0, 0, twidth2, theight2 / 2, texture2.GetPixels(0, theight2 / 2 - 1, twidth2, theight2 / 2));
                            myTexture13.Apply();
                            Sprite spr13 = Sprite.Create(myTexture13, new Rect(new Vector2(0, 0), new Vector2(twidth2, theight2 / 2)), new Vector2(0.5f, 0.5f));

                            Texture2D myTexture23 = new Texture2D(twidth2, theight2 / 2);
                            myTexture23.SetPixels(0, 0, twidth2, theight2 / 2, texture2.GetPixels(0, 0, twidth2, theight2 / 2));
                            myTexture23.Apply();
                            Sprite spr23 = Sprite.Create(myTexture23, new Rect(new Vector2(0, 0), new Vector2(twidth2, theight2 / 2)), new Vector2(0.5f, 0.5f));

                            xxStr2.Add(spr13);
                            xxStr2.Add(spr23);
                            imgs.Add(yy, xxStr2);
                            go.GetComponent<Item>().type = yy;
                            break;
                        case 2:
                            go = Instantiate(Resources.Load("zhangfei_v")) as GameObject;
                            go.transform.position = new Vector3(posx, posy, 0);
                            
                            List<Sprite> xxStr3 = new List<Sprite>();
                            Texture2D texture3 = go.GetComponent<SpriteRenderer>().sprite.texture;
                            int twidth3 = texture3.width;
                            int theight3 = texture3.height;

                            Texture2D myTexture14 = new Texture2D(twidth3, theight3 / 2);
                            myTexture14.SetPixels(0, 0, twidth3, theight3 / 2, texture3.GetPixels(0, theight3 / 2 - 1, twidth3, theight3 / 2));
                            myTexture14.Apply();
                            Sprite spr14 = Sprite.Create(myTexture14, new Rect(new Vector2(0, 0), new Vector2(twidth3, theight3 / 2)), new Vector2(0.5f, 0.5f));

                            Texture2D myTexture24 = new Texture2D(twidth3, theight3 / 2);
                            myTexture24.SetPixels(0, 0, twidth3, theight3 / 2, texture3.GetPixels(0, 0, twidth3, theight3 / 2));
                            myTexture24.Apply();
                            Sprite spr24 = Sprite.Create(myTexture24, new Rect(new Vector2(0, 0), new Vector2(twidth3, theight3 / 2)), new Vector2(0.5f, 0.5f));

                            xxStr3.Add(spr14);
                            xxStr3.Add(spr24);
                            imgs.Add(yy, xxStr3);
                            go.GetComponent<Item>().type = yy;
                            break;
                        case 3:
                            go = Instantiate(Resources.Load("zhaoyun_v")) as GameObject;
                            go.transform.position = new Vector3(posx, posy, 0);
                            
                            List<Sprite> xxStr4 = new List<Sprite>();
                            Texture2D texture4 = go.GetComponent<SpriteRenderer>().sprite.texture;
                            int twidth4 = texture4.width;
                            int theight4 = texture4.height;

                            Texture2D myTexture15 = new Texture2D(twidth4, theight4 / 2);
                            myTexture15.SetPixels(0, 0, twidth4, theight4 / 2, texture4.GetPixels(0, theight4 / 2 - 1, twidth4, theight4 / 2));
                            myTexture15.Apply();
                            Sprite spr15 = Sprite.Create(myTexture15, new Rect(new Vector2(0, 0), new Vector2(twidth4, theight4 / 2)), new Vector2(0.5f, 0.5f));

                            Texture2D myTexture25 = new Texture2D(twidth4, theight4 / 2);
                            myTexture25.SetPixels(0, 0, twidth4, theight4 / 2, texture4.GetPixels(0, 0, twidth4, theight4 / 2));
                            myTexture25.Apply();
                            Sprite spr25 = Sprite.Create(myTexture25, new Rect(new Vector2(0, 0), new Vector2(twidth4, theight4 / 2)), new Vector2(0.5f, 0.5f));

                            xxStr4.Add(spr15);
                            xxStr4.Add(spr25);
                            imgs.Add(yy, xxStr4);
                            go.GetComponent<Item>().type = yy;
                            break;
                        case 4:
                            go = Instantiate(Resources.Load("guanyu_v")) as GameObject;
                            go.transform.position = new Vector3(posx, posy, 0);
                            
                            List<Sprite> xxStr5 = new List<Sprite>();
                            Texture2D texture5 = go.GetComponent<SpriteRenderer>().sprite.texture;
                            int twidth5 = texture5.width;
                            int theight5 = texture5.height;

                            Texture2D myTexture16 = new Texture2D(twidth5, theight5 / 2);
                            myTexture16.SetPixels(0, 0, twidth5, theight5 / 2, texture5.GetPixels(0, theight5 / 2 - 1, twidth5, theight5 / 2));
                            myTexture16.Apply();
                            Sprite spr16 = Sprite.Create(myTexture16, new Rect(new Vector2(0, 0), new Vector2(twidth5, theight5 / 2)), new Vector2(0.5f, 0.5f));

                            Texture2D myTexture26 = new Texture2D(twidth5, theight5 / 2);
                            myTexture26.SetPixels(0, 0, twidth5, theight5 / 2, texture5.GetPixels(0, 0, twidth5, theight5 / 2));
                            myTexture26.Apply();
                            Sprite spr26 = Sprite.Create(myTexture26, new Rect(new Vector2(0, 0), new Vector2(twidth5, theight5 / 2)), new Vector2(0.5f, 0.5f));

                            xxStr5.Add(spr16);
                            xxStr5.Add(spr26);
                            imgs.Add(yy, xxStr5);
                            go.GetComponent<Item>().type = yy;
                            break;
                    }
                    generalCount++;
                    break;
                case "3":
                    switch (generalCount)
                    {
                        case 0:
                            go = Instantiate(Resources.Load("huangzhong_h")) as GameObject;
                            go.transform.position = new Vector3(posx, posy, 0);
                            
                            List<Sprite> xxStr1 = new List<Sprite>();
                            Texture2D texture1 = go.GetComponent<SpriteRenderer>().sprite.texture;
                            int twidth = texture1.width;
                            int theight = texture1.height;

                            // Left half first, then right, matching the left-to-right order of a
                            // horizontal piece's cells.
                            Texture2D myTexture11 = new Texture2D(twidth / 2, theight);
                            myTexture11.SetPixels(0, 0, twidth / 2, theight, texture1.GetPixels(0, 0, twidth / 2, theight));
                            myTexture11.Apply();
                            Sprite spr1 = Sprite.Create(myTexture11, new Rect(new Vector2(0, 0), new Vector2(twidth / 2, theight)), new Vector2(0.5f, 0.5f));

                            Texture2D myTexture22 = new Texture2D(twidth / 2, theight);
                            myTexture22.SetPixels(0, 0, twidth / 2, theight, texture1.GetPixels(twidth / 2-1, 0, twidth / 2, theight));
                            myTexture22.Apply();
                            Sprite spr2 = Sprite.Create(myTexture22, new Rect(new Vector2(0, 0), new Vector2(twidth / 2, theight)), new Vector2(0.5f, 0.5f));

                            xxStr1.Add(spr1);
                            xxStr1.Add(spr2);
                            imgs.Add(yy, xxStr1);
                            go.GetComponent<Item>().type = yy;
                            break;
                        case 1:
                            go = Instantiate(Resources.Load("machao_h")) as GameObject;
                            go.transform.position = new Vector3(posx, posy, 0);
                            
                            List<Sprite> xxStr2 = new List<Sprite>();
                            Texture2D texture2 = go.GetComponent<SpriteRenderer>().sprite.texture;
                            int twidth2 = texture2.width;
                            int theight2 = texture2.height;

                            Texture2D myTexture12 = new Texture2D(twidth2 / 2, theight2);
                            myTexture12.SetPixels(0, 0, twidth2 / 2, theight2, texture2.GetPixels(0, 0, twidth2 / 2, theight2));
                            myTexture12.Apply();
                            Sprite spr12 = Sprite.Create(myTexture12, new Rect(new Vector2(0, 0), new Vector2(twidth2 / 2, theight2)), new Vector2(0.5f, 0.5f));

                            Texture2D myTexture21 = new Texture2D(twidth2 / 2, theight2);
                            myTexture21.SetPixels(0, 0, twidth2 / 2, theight2, texture2.GetPixels(twidth2 / 2-1, 0, twidth2 / 2, theight2));
                            myTexture21.Apply();
                            Sprite spr22 = Sprite.Create(myTexture21, new Rect(new Vector2(0, 0), new Vector2(twidth2 / 2, theight2)), new Vector2(0.5f, 0.5f));

                            xxStr2.Add(spr12);
                            xxStr2.Add(spr22);
                            imgs.Add(yy, xxStr2);
                            go.GetComponent<Item>().type = yy;
                            break;
                        case 2:
                            go = Instantiate(Resources.Load("zhangfei_h")) as GameObject;
                            go.transform.position = new Vector3(posx, posy, 0);
                            
                            List<Sprite> xxStr3 = new List<Sprite>();
                            Texture2D texture3 = go.GetComponent<SpriteRenderer>().sprite.texture;
                            int twidth3 = texture3.width;
                            int theight3 = texture3.height;

                            Texture2D myTexture13 = new Texture2D(twidth3 / 2, theight3);
                            myTexture13.SetPixels(0, 0, twidth3 / 2, theight3, texture3.GetPixels(0, 0, twidth3 / 2, theight3));
                            myTexture13.Apply();
                            Sprite spr13 = Sprite.Create(myTexture13, new Rect(new Vector2(0, 0), new Vector2(twidth3 / 2, theight3)), new Vector2(0.5f, 0.5f));

                            Texture2D myTexture23 = new Texture2D(twidth3 / 2, theight3);
                            myTexture23.SetPixels(0, 0, twidth3 / 2, theight3, texture3.GetPixels(twidth3 / 2-1, 0, twidth3 / 2, theight3));
                            myTexture23.Apply();
                            Sprite spr23 = Sprite.Create(myTexture23, new Rect(new Vector2(0, 0), new Vector2(twidth3 / 2, theight3)), new Vector2(0.5f, 0.5f));

                            xxStr3.Add(spr13);
                            xxStr3.Add(spr23);
                            imgs.Add(yy, xxStr3);
                            go.GetComponent<Item>().type = yy;
                            break;
                        case 3:
                            go = Instantiate(Resources.Load("zhaoyun_h")) as GameObject;
                            go.transform.position = new Vector3(posx, posy, 0);
                            
                            List<Sprite> xxStr4 = new List<Sprite>();
                            Texture2D texture4 = go.GetComponent<SpriteRenderer>().sprite.texture;
                            int twidth4 = texture4.width;
                            int theight4 = texture4.height;

                            Texture2D myTexture14 = new Texture2D(twidth4 / 2, theight4);
                            myTexture14.SetPixels(0, 0, twidth4 / 2, theight4, texture4.GetPixels(0, 0, twidth4 / 2, theight4));
                            myTexture14.Apply();
                            Sprite spr14 = Sprite.Create(myTexture14, new Rect(new Vector2(0, 0), new Vector2(twidth4 / 2, theight4)), new Vector2(0.5f, 0.5f));

                            Texture2D myTexture24 = new Texture2D(twidth4 / 2, theight4);
                            myTexture24.SetPixels(0, 0, twidth4 / 2, theight4, texture4.GetPixels(twidth4 / 2-1, 0, twidth4 / 2, theight4));
                            myTexture24.Apply();
                            Sprite spr24 = Sprite.Create(myTexture24, new Rect(new Vector2(0, 0), new Vector2(twidth4 / 2, theight4)), new Vector2(0.5f, 0.5f));

                            xxStr4.Add(spr14);
                            xxStr4.Add(spr24);
                            imgs.Add(yy, xxStr4);
                            go.GetComponent<Item>().type = yy;
                            break;
                        case 4:
                            go = Instantiate(Resources.Load("guanyu_h")) as GameObject;
                            go.transform.position = new Vector3(posx, posy, 0);
                            
                            List<Sprite> xxStr5 = new List<Sprite>();
                            Texture2D texture5 = go.GetComponent<SpriteRenderer>().sprite.texture;
                            int twidth5 = texture5.width;
                            int theight5 = texture5.height;

                            Texture2D myTexture15 = new Texture2D(twidth5 / 2, theight5);
                            myTexture15.SetPixels(0, 0, twidth5 / 2, theight5, texture5.GetPixels(0, 0, twidth5 / 2, theight5));
                            myTexture15.Apply();
                            Sprite spr15 = Sprite.Create(myTexture15, new Rect(new Vector2(0, 0), new Vector2(twidth5 / 2, theight5)), new Vector2(0.5f, 0.5f));

                            Texture2D myTexture25 = new Texture2D(twidth5 / 2, theight5);
                            myTexture25.SetPixels(0, 0, twidth5 / 2, theight5, texture5.GetPixels(twidth5 / 2-1, 0, twidth5 / 2, theight5));
                            myTexture25.Apply();
                            Sprite spr25 = Sprite.Create(myTexture25, new Rect(new Vector2(0, 0), new Vector2(twidth5 / 2, theight5)), new Vector2(0.5f, 0.5f));

                            xxStr5.Add(spr15);
                            xxStr5.Add(spr25);
                            imgs.Add(yy, xxStr5);
                            go.GetComponent<Item>().type = yy;
                            break;
                    }
                    generalCount++;
                    break;
                case "4":
                    // A small piece covers one cell, so its whole sprite is stored uncut.
                    go = Instantiate(Resources.Load("pawn")) as GameObject;
                    go.transform.position = new Vector3(posx, posy, 0);
                    
                    List<Sprite> xxStr6 = new List<Sprite>();
                    xxStr6.Add(go.GetComponent<SpriteRenderer>().sprite);
                    imgs.Add(yy, xxStr6);
                    go.GetComponent<Item>().type = yy;
                    break;
            }
            // Every branch must have set go; a type code outside 1 to 4, or a sixth two-cell
            // piece, leaves it null here.
            Items.Add(go.transform);
        }
    }

    /// <summary>
    /// Counts the occurrences of item in message with a plain scan; changeScenes2 uses the count to
    /// tell each piece's size from the map.
    /// </summary>
    public int CountItem(string message, char item)
    {
        int count = 0;
        for (int i = 0; i < message.Length; i++)
            if (message[i] == item)
                ++count;
        return count;
    }

    /// <summary>
    /// Builds the level from its map string: 20 characters in row-major order, a space for each
    /// free cell and one repeated character per piece. Each character becomes the piece's mark and
    /// its key in imgs.
    /// </summary>
    void changeScenes2(int num)
    {
        imgs.Clear();
        // NowMap holds the same map as data[num] because LoadScenes and NextCheckpoint set
        // CheckpointNow to num before calling. It is also the solver's input until the first move.
        NowMap = data[CheckpointNow]["map"].ToString();

        AIbutton.SetActive(true);
        AIPanel.SetActive(false);

        stepNums = 0;
        steps.text = "步数:" + stepNums;

        CheckpointNowName = data[num]["name"].ToString();
        guaqia.text = "关卡:" + CheckpointNowName;
        // Start and BackMain read this saved index back into the dropdown.
        PlayerPrefs.SetInt("level", num);

        int generalCount = 0;

        // chSet makes each piece spawn once, at the first cell its character takes. Because the
        // scan is row-major, that is the top-left cell of the piece's footprint.
        HashSet<char> chSet = new HashSet<char>();
        string map = NowMap;
        for(int i=0;i<map.Length;i++)
        {
            char ch = map[i];
            if (ch != ' ' && !chSet.Contains(ch))
            {
                chSet.Add(ch);
                int posx = 0, posy = 0, type = 0;
                // The count of a character gives the footprint: 1 small, 2 a pair, 4 big. Any
                // other count leaves type at 0, so nothing spawns and go stays null.
                switch (CountItem(map, ch))
                {
                    // Index to cell centre: column i % 4 gives x = column × 2 − 3 and row i / 4
                    // gives y = 5 − row × 2, so index 6 is (1, 3).
                    case 1:
                        // 小兵
                        posx = i % 4;
                        posy = i / 4;
                        posx = posx * 2 - 3;
                        posy = -posy * 2 + 5;
                        type = 4;
                        break;
                    case 2:
                        string xx = ch.ToString() + ch.ToString();
                        // 横向
                        if (map.Contains(xx))
                        {
                            // Two copies next to each other in the string mean a horizontal pair.
                            // Its centre is one unit right of the first cell: cells 0 and 1 give
                            // (-2, 5).
                            type = 3;
                            posx = i % 4;
                            posy = i / 4;
                            posx = posx * 2 - 3;
                            posy = -posy * 2 + 5;
                            posx += 1;
                        }
                        // 竖向
                        else
                        {
                            // Otherwise the pair is vertical, and its centre is one unit below its
                            // top cell: cells 0 and 4 give (-3, 4).
                            type = 2;
                            posx = i % 4;
                            posy = i / 4;
                            posx = posx * 2 - 3;
                            posy = -posy * 2 + 5;
                            posy -= 1;
                        }
                        break;
                    case 4:
                        // The big piece's centre is one unit right of and one unit below its
                        // top-left cell: index 1, at (-1, 5), gives (0, 4).
                        type = 1;
                        posx = i % 4;
                        posy = i / 4;
                        posx = posx * 2 - 3;
                        posy = -posy * 2 + 5;
                        posy -= 1;
                        posx += 1;
                        break;
                }
                
                GameObject go = null;
                switch (type)
                {
                    case 1:
                        go = Instantiate(Resources.Load("caocao")) as GameObject;
                        go.transform.position = new Vector3(posx, posy, 0);
                        // bigItem keeps the big piece, which the win check reads.
                        bigItem = go.transform;
                        List<Sprite> xxStr = new List<Sprite>();

                        // Quarter sprites are stored top-left, top-right, bottom-left,
                        // bottom-right, the order in which ToAILevel meets the piece's four cells.
                        Texture2D texture = go.GetComponent<SpriteRenderer>().sprite.texture;
                        int twidth = texture.width;
                        int theight = texture.height;

                        Texture2D myTexture1 = new Texture2D(twidth / 2, theight / 2);
                        myTexture1.SetPixels(0, 0, twidth / 2, theight / 2, texture.GetPixels(0, theight / 2 - 1, twidth / 2, theight / 2));
                        myTexture1.Apply();
                        Sprite spr1 = Sprite.Create(myTexture1, new Rect(new Vector2(0, 0), new Vector2(twidth / 2, theight / 2)), new Vector2(0.5f, 0.5f));

                        Texture2D myTexture2 = new Texture2D(twidth / 2, theight / 2);
                        myTexture2.SetPixels(0, 0, twidth / 2, theight / 2, texture.GetPixels(twidth / 2 - 1, theight / 2 - 1, twidth / 2, theight / 2));
                        myTexture2.Apply();
                        Sprite spr2 = Sprite.Create(myTexture2, new Rect(new Vector2(0, 0), new Vector2(twidth / 2, theight / 2)), new Vector2(0.5f, 0.5f));

                        Texture2D myTexture3 = new Texture2D(twidth / 2, theight / 2);
                        myTexture3.SetPixels(0, 0, twidth / 2, theight / 2, texture.GetPixels(0, 0, twidth / 2, theight / 2));
                        myTexture3.Apply();
                        Sprite spr3 = Sprite.Create(myTexture3, new Rect(new Vector2(0, 0), new Vector2(twidth / 2, theight / 2)), new Vector2(0.5f, 0.5f));

                        Texture2D myTexture4 = new Texture2D(twidth / 2, theight / 2);
                        myTexture4.SetPixels(0, 0, twidth / 2, theight / 2, texture.GetPixels(twidth / 2 - 1, 0, twidth / 2, theight / 2));
                        myTexture4.Apply();
                        Sprite spr4 = Sprite.Create(myTexture4, new Rect(new Vector2(0, 0), new Vector2(twidth / 2, theight / 2)), new Vector2(0.5f, 0.5f));


                        xxStr.Add(spr1);
                        xxStr.Add(spr2);
                        xxStr.Add(spr3);
                        xxStr.Add(spr4);
                        // Mark and key are the map character, so UpdateMap writes the board back
                        // with the level's own characters and ToAILevel finds sprites by
                        // character.
                        imgs.Add(ch.ToString(), xxStr);
                        go.GetComponent<Item>().type = ch.ToString();

                        break;
                    case 2:
                        // Each 2-cell piece takes the next of five prefabs in spawn order;
                        // generalCount is shared between the vertical and horizontal cases.
                        switch (generalCount)
                    {
                        case 0:
                            go = Instantiate(Resources.Load("huangzhong_v")) as GameObject;

                            go.transform.position = new Vector3(posx, posy, 0);

                            List<Sprite> xxStr1 = new List<Sprite>();
                            Texture2D texture1 = go.GetComponent<SpriteRenderer>().sprite.texture;
                            int twidth2 = texture1.width;
                            int theight2 = texture1.height;

                            // Upper half first, then lower, matching the top-then-bottom order of
                            // the cells.
                            Texture2D myTexture11 = new Texture2D(twidth2, theight2 / 2);
                            myTexture11.SetPixels(0, 0, twidth2, theight2 / 2, texture1.GetPixels(0, theight2 / 2 - 1, twidth2, theight2 / 2));
                            myTexture11.Apply();
                            Sprite spr11 = Sprite.Create(myTexture11, new Rect(new Vector2(0, 0), new Vector2(twidth2, theight2 / 2)), new Vector2(0.5f, 0.5f));

                            Texture2D myTexture22 = new Texture2D(twidth2, theight2 / 2);
                            myTexture22.SetPixels(0, 0, twidth2, theight2 / 2, texture1.GetPixels(0, 0, twidth2, theight2 / 2));
                            myTexture22.Apply();
                            Sprite spr22 = Sprite.Create(myTexture22, new Rect(new Vector2(0, 0), new Vector2(twidth2, theight2 / 2)), new Vector2(0.5f, 0.5f));

                            xxStr1.Add(spr11);
                            xxStr1.Add(spr22);
                            imgs.Add(ch.ToString(), xxStr1);
                            go.GetComponent<Item>().type = ch.ToString();
                            break;
                        case 1:
                            go = Instantiate(Resources.Load("machao_v")) as GameObject;
                            go.transform.position = new Vector3(posx, posy, 0);

                            List<Sprite> xxStr2 = new List<Sprite>();
                            Texture2D texture2 = go.GetComponent<SpriteRenderer>().sprite.texture;
                            int twidth1 = texture2.width;
                            int theight1 = texture2.height;

                            Texture2D myTexture12 = new Texture2D(twidth1, theight1 / 2);
                            myTexture12.SetPixels(0, 0, twidth1, theight1 / 2, texture2.GetPixels(0, theight1 / 2 - 1, twidth1, theight1 / 2));
                            myTexture12.Apply();
                            Sprite spr12 = Sprite.Create(myTexture12, new Rect(new Vector2(0, 0), new Vector2(twidth1, theight1 / 2)), new Vector2(0.5f, 0.5f));

                            Texture2D myTexture23 = new Texture2D(twidth1, theight1 / 2);
                            myTexture23.SetPixels(0, 0, twidth1, theight1 / 2, texture2.GetPixels(0, 0, twidth1, theight1 / 2));
                            myTexture23.Apply();
                            Sprite spr23 = Sprite.Create(myTexture23, new Rect(new Vector2(0, 0), new Vector2(twidth1, theight1 / 2)), new Vector2(0.5f, 0.5f));

                            xxStr2.Add(spr12);
                            xxStr2.Add(spr23);
                            imgs.Add(ch.ToString(), xxStr2);
                            go.GetComponent<Item>().type = ch.ToString();
                            break;
                        case 2:
                            go = Instantiate(Resources.Load("zhangfei_v")) as GameObject;
                            go.transform.position = new Vector3(posx, posy, 0);

                            List<Sprite> xxStr3 = new List<Sprite>();
                            Texture2D texture3 = go.GetComponent<SpriteRenderer>().sprite.texture;
                            int twidth3 = texture3.width;
                            int theight3 = texture3.height;

                            Texture2D myTexture13 = new Texture2D(twidth3, theight3 / 2);
                            myTexture13.SetPixels(0, 0, twidth3, theight3 / 2, texture3.GetPixels(0, theight3 / 2 - 1, twidth3, theight3 / 2));
                            myTexture13.Apply();
                            Sprite spr13 = Sprite.Create(myTexture13, new Rect(new Vector2(0, 0), new Vector2(twidth3, theight3 / 2)), new Vector2(0.5f, 0.5f));

                            Texture2D myTexture24 = new Texture2D(twidth3, theight3 / 2);
                            myTexture24.SetPixels(0, 0, twidth3, theight3 / 2, texture3.GetPixels(0, 0, twidth3, theight3 / 2));
                            myTexture24.Apply();
                            Sprite spr24 = Sprite.Create(myTexture24, new Rect(new Vector2(0, 0), new Vector2(twidth3, theight3 / 2)), new Vector2(0.5f, 0.5f));

                            xxStr3.Add(spr13);
                            xxStr3.Add(spr24);
                            imgs.Add(ch.ToString(), xxStr3);
                            go.GetComponent<Item>().type = ch.ToString();
                            break;
                        case 3:
                            go = Instantiate(Resources.Load("zhaoyun_v")) as GameObject;
                            go.transform.position = new Vector3(posx, posy, 0);

                            List<Sprite> xxStr4 = new List<Sprite>();
                            Texture2D texture4 = go.GetComponent<SpriteRenderer>().sprite.texture;
                            int twidth4 = texture4.width;
                            int theight4 = texture4.height;

                            Texture2D myTexture14 = new Texture2D(twidth4, theight4 / 2);
                            myTexture14.SetPixels(0, 0, twidth4, theight4 / 2, texture4.GetPixels(0, theight4 / 2 - 1, twidth4, theight4 / 2));
                            myTexture14.Apply();
                            Sprite spr14 = Sprite.Create(myTexture14, new Rect(new Vector2(0, 0), new Vector2(twidth4, theight4 / 2)), new Vector2(0.5f, 0.5f));

                            Texture2D myTexture25 = new Texture2D(twidth4, theight4 / 2);
                            myTexture25.SetPixels(0, 0, twidth4, theight4 / 2, texture4.GetPixels(0, 0, twidth4, theight4 / 2));
                            myTexture25.Apply();
                            Sprite spr25 = Sprite.Create(myTexture25, new Rect(new Vector2(0, 0), new Vector2(twidth4, theight4 / 2)), new Vector2(0.5f, 0.5f));

                            xxStr4.Add(spr14);
                            xxStr4.Add(spr25);
                            imgs.Add(ch.ToString(), xxStr4);
                            go.GetComponent<Item>().type = ch.ToString();
                            break;
                        case 4:
                            go = Instantiate(Resources.Load("guanyu_v")) as GameObject;
                            go.transform.position = new Vector3(posx, posy, 0);

                            List<Sprite> xxStr5 = new List<Sprite>();
                            Texture2D texture5 = go.GetComponent<SpriteRenderer>().sprite.texture;
                            int twidth5 = texture5.width;
                            int theight5 = texture5.height;

                            Texture2D myTexture15 = new Texture2D(twidth5, theight5 / 2);
                            myTexture15.SetPixels(0, 0, twidth5, theight5 / 2, texture5.GetPixels(0, theight5 / 2 - 1, twidth5, theight5 / 2));
                            myTexture15.Apply();
                            Sprite spr15 = Sprite.Create(myTexture15, new Rect(new Vector2(0, 0), new Vector2(twidth5, theight5 / 2)), new Vector2(0.5f, 0.5f));

                            Texture2D myTexture26 = new Texture2D(twidth5, theight5 / 2);
                            myTexture26.SetPixels(0, 0, twidth5, theight5 / 2, texture5.GetPixels(0, 0, twidth5, theight5 / 2));
                            myTexture26.Apply();
                            Sprite spr26 = Sprite.Create(myTexture26, new Rect(new Vector2(0, 0), new Vector2(twidth5, theight5 / 2)), new Vector2(0.5f, 0.5f));

                            xxStr5.Add(spr15);
                            xxStr5.Add(spr26);
                            imgs.Add(ch.ToString(), xxStr5);
                            go.GetComponent<Item>().type = ch.ToString();
                            break;
                    }
                        generalCount++;
                        break;
                    case 3:
                        // Horizontal pieces take prefabs from the same five slots, continuing the
                        // count left by the vertical pieces.
                        switch (generalCount)
                        {
                            case 0:
                                go = Instantiate(Resources.Load("huangzhong_h")) as GameObject;
                                go.transform.position = new Vector3(posx, posy, 0);

                                List<Sprite> xxStr11 = new List<Sprite>();
                                Texture2D texture11 = go.GetComponent<SpriteRenderer>().sprite.texture;
                                int twidth11 = texture11.width;
                                int theight11 = texture11.height;

                                // Left half first, then right, matching their order in the map.
                                Texture2D myTexture16 = new Texture2D(twidth11 / 2, theight11);
                                myTexture16.SetPixels(0, 0, twidth11 / 2, theight11, texture11.GetPixels(0, 0, twidth11 / 2, theight11));
                                myTexture16.Apply();
                                Sprite spr16 = Sprite.Create(myTexture16, new Rect(new Vector2(0, 0), new Vector2(twidth11 / 2, theight11)), new Vector2(0.5f, 0.5f));

                                Texture2D myTexture26 = new Texture2D(twidth11 / 2, theight11);
                                myTexture26.SetPixels(0, 0, twidth11 / 2, theight11, texture11.GetPixels(twidth11 / 2 - 1, 0, twidth11 / 2, theight11));
                                myTexture26.Apply();
                                Sprite spr26 = Sprite.Create(myTexture26, new Rect(new Vector2(0, 0), new Vector2(twidth11 / 2, theight11)), new Vector2(0.5f, 0.5f));

                                xxStr11.Add(spr16);
                                xxStr11.Add(spr26);
                                imgs.Add(ch.ToString(), xxStr11);
                                go.GetComponent<Item>().type = ch.ToString();
                                break;
                            case 1:
                                go = Instantiate(Resources.Load("machao_h")) as GameObject;
                                go.transform.position = new Vector3(posx, posy, 0);

                                List<Sprite> xxStr21 = new List<Sprite>();
                                Texture2D texture21 = go.GetComponent<SpriteRenderer>().sprite.texture;
                                int twidth21 = texture21.width;
                                int theight21 = texture21.height;

                                Texture2D myTexture17 = new Texture2D(twidth21 / 2, theight21);
                                myTexture17.SetPixels(0, 0, twidth21 / 2, theight21, texture21.GetPixels(0, 0, twidth21 / 2, theight21));
                                myTexture17.Apply();
                                Sprite spr17 = Sprite.Create(myTexture17, new Rect(new Vector2(0, 0), new Vector2(twidth21 / 2, theight21)), new Vector2(0.5f, 0.5f));

                                Texture2D myTexture27 = new Texture2D(twidth21 / 2, theight21);
                                myTexture27.SetPixels(0, 0, twidth21 / 2, theight21, texture21.GetPixels(twidth21 / 2 - 1, 0, twidth21 / 2, theight21));
                                myTexture27.Apply();
                                Sprite spr27 = Sprite.Create(myTexture27, new Rect(new Vector2(0, 0), new Vector2(twidth21 / 2, theight21)), new Vector2(0.5f, 0.5f));

                                xxStr21.Add(spr17);
                                xxStr21.Add(spr27);
                                imgs.Add(ch.ToString(), xxStr21);
                                go.GetComponent<Item>().type = ch.ToString();
                                break;
                            case 2:
                                go = Instantiate(Resources.Load("zhangfei_h")) as GameObject;
                                go.transform.position = new Vector3(posx, posy, 0);

                                List<Sprite> xxStr31 = new List<Sprite>();
                                Texture2D texture31 = go.GetComponent<SpriteRenderer>().sprite.texture;
                                int twidth31 = texture31.width;
                                int theight31 = texture31.height;

                                Texture2D myTexture18 = new Texture2D(twidth31 / 2, theight31);
                                myTexture18.SetPixels(0, 0, twidth31 / 2, theight31, texture31.GetPixels(0, 0, twidth31 / 2, theight31));
                                myTexture18.Apply();
                                Sprite spr18 = Sprite.Create(myTexture18, new Rect(new Vector2(0, 0), new Vector2(twidth31 / 2, theight31)), new Vector2(0.5f, 0.5f));

                                Texture2D myTexture28 = new Texture2D(twidth31 / 2, theight31);
                                myTexture28.SetPixels(0, 0, twidth31 / 2, theight31, texture31.GetPixels(twidth31 / 2 - 1, 0, twidth31 / 2, theight31));
                                myTexture28.Apply();
                                Sprite spr28 = Sprite.Create(myTexture28, new Rect(new Vector2(0, 0), new Vector2(twidth31 / 2, theight31)), new Vector2(0.5f, 0.5f));

                                xxStr31.Add(spr18);
                                xxStr31.Add(spr28);
                                imgs.Add(ch.ToString(), xxStr31);
                                go.GetComponent<Item>().type = ch.ToString();
                                break;
                            case 3:
                                go = Instantiate(Resources.Load("zhaoyun_h")) as GameObject;
                                go.transform.position = new Vector3(posx, posy, 0);

                                List<Sprite> xxStr41 = new List<Sprite>();
                                Texture2D texture41 = go.GetComponent<SpriteRenderer>().sprite.texture;
                                int twidth41 = texture41.width;
                                int theight41 = texture41.height;

                                Texture2D myTexture19 = new Texture2D(twidth41 / 2, theight41);
                                myTexture19.SetPixels(0, 0, twidth41 / 2, theight41, texture41.GetPixels(0, 0, twidth41 / 2, theight41));
                                myTexture19.Apply();
                                Sprite spr19 = Sprite.Create(myTexture19, new Rect(new Vector2(0, 0), new Vector2(twidth41 / 2, theight41)), new Vector2(0.5f, 0.5f));

                                Texture2D myTexture29 = new Texture2D(twidth41 / 2, theight41);
                                myTexture29.SetPixels(0, 0, twidth41 / 2, theight41, texture41.GetPixels(twidth41 / 2 - 1, 0, twidth41 / 2, theight41));
                                myTexture29.Apply();
                                Sprite spr29 = Sprite.Create(myTexture29, new Rect(new Vector2(0, 0), new Vector2(twidth41 / 2, theight41)), new Vector2(0.5f, 0.5f));

                                xxStr41.Add(spr19);
                                xxStr41.Add(spr29);
                                imgs.Add(ch.ToString(), xxStr41);
                                go.GetComponent<Item>().type = ch.ToString();
                                break;
                            case 4:
                                go = Instantiate(Resources.Load("guanyu_h")) as GameObject;
                                go.transform.position = new Vector3(posx, posy, 0);

                                List<Sprite> xxStr51 = new List<Sprite>();
                                Texture2D texture51 = go.GetComponent<SpriteRenderer>().sprite.texture;
                                int twidth51 = texture51.width;
                                int theight51 = texture51.height;

                                Texture2D myTexture110 = new Texture2D(twidth51 / 2, theight51);
                                myTexture110.SetPixels(0, 0, twidth51 / 2, theight51, texture51.GetPixels(0, 0, twidth51 / 2, theight51));
                                myTexture110.Apply();
                                Sprite spr110 = Sprite.Create(myTexture110, new Rect(new Vector2(0, 0), new Vector2(twidth51 / 2, theight51)), new Vector2(0.5f, 0.5f));

                                Texture2D myTexture210 = new Texture2D(twidth51 / 2, theight51);
                                myTexture210.SetPixels(0, 0, twidth51 / 2, theight51, texture51.GetPixels(twidth51 / 2 - 1, 0, twidth51 / 2, theight51));
                                myTexture210.Apply();
                                Sprite spr210 = Sprite.Create(myTexture210, new Rect(new Vector2(0, 0), new Vector2(twidth51 / 2, theight51)), new Vector2(0.5f, 0.5f));

                                xxStr51.Add(spr110);
                                xxStr51.Add(spr210);
                                imgs.Add(ch.ToString(), xxStr51);
                                go.GetComponent<Item>().type = ch.ToString();
                                break;
                        }
                        generalCount++;
                        break;
                    case 4:
                        // A single cell keeps the prefab's whole sprite.
                        go = Instantiate(Resources.Load("pawn")) as GameObject;
                        go.transform.position = new Vector3(posx, posy, 0);

                        List<Sprite> xxStr6 = new List<Sprite>();
                        xxStr6.Add(go.GetComponent<SpriteRenderer>().sprite);
                        imgs.Add(ch.ToString(), xxStr6);
                        go.GetComponent<Item>().type = ch.ToString();
                        break;
                }
                // Every spawned piece joins Items, which SetPointUsePiece reads next.
                Items.Add(go.transform);
            }

            
        }
    }


    public void NextCheckpoint()
    {
        // The same rebuild as Begin, but the level comes from CheckpointNow rather than from the
        // dropdown caption.
        isController = false;
        audios.PlayOneShot(pop2);
        for (int i = 0; i < Items.Count; i++)
        {
            Destroy(Items[i].gameObject);
        }
        Items.Clear();

        // After the last level the data starts again from the first.
        CheckpointNow = (CheckpointNow + 1) % data.Count;
        // changeScenes2 must run before InitPoss and SetPointUsePiece, because those read the
        // freshly spawned Items.
        changeScenes2(CheckpointNow);
        InitPoss();
        SetPointUsePiece();
        
        win.SetActive(false);
        // Input resumes only once the occupancy matches the new pieces.
        isController = true;
    }

    void loadjson()
    {
        //获取 配置文件
        TextAsset textAsset = Resources.Load<TextAsset>("content");
        // LitJson parses the whole content resource; data must be an array, since entries are read
        // by position.
        JsonData json = JsonMapper.ToObject(textAsset.text);
        data = json["data"];
        
        // Options are appended in data order, so option index and level index agree as long as
        // these are the dropdown's only options.
        for(int i =0;i<data.Count;i++)
        {
            Dropdown.OptionData zz = new Dropdown.OptionData();
            zz.text = data[i]["name"].ToString();
            down.options.Add(zz);
        }
        // Sets the caption text directly, and Begin reads that caption to choose the level.
        // data[0] needs at least one level.
        down.captionText.text = data[0]["name"].ToString();
    }

    /// <summary>
    /// Occupancy for each cell centre, true when a piece covers it. Vector2 keys compare exactly,
    /// so every position used must be an exact whole-number grid centre.
    /// </summary>
    public Dictionary<Vector2, bool> allPoints = new Dictionary<Vector2, bool>();

    public void CloseApp()
    {
        audios.PlayOneShot(pop2);
        Application.Quit();
    }
    
    public void BackMain()
    {
        // Stops input and returns to the start panel. The pieces stay in place until the next
        // Begin destroys them.
        isController = false;
        AIbutton.SetActive(true);
        AIPanel.SetActive(false);
        // Restores the last saved level as the dropdown selection, without firing its change
        // callback.
        if (PlayerPrefs.HasKey("level"))
        {
            down.SetValueWithoutNotify(PlayerPrefs.GetInt("level"));
        }

        audios.PlayOneShot(pop2);
        BeginUI.SetActive(true);
        win.SetActive(false);
    }

    public void AIButton()
    {
        // Calls ShowRewardAd on the Example component; the solver itself starts in OpenTOAI.
        GetComponent<Example>().ShowRewardAd();
    }
    /// <summary>
    /// Written by changeScenes2 on load and by UpdateMap after each release; the worker thread
    /// reads it in ThreadToAI.
    /// </summary>
    string NowMap;           // 目前地图，储存状态

    // 判断能不能通过
    public List<string> NowAIlist = new List<string>();
    /// <summary>
    /// Shown from OpenTOAI until Update handles the solver's result.
    /// </summary>
    public GameObject UILoading;
    
    /// <summary>
    /// Worker thread running ThreadToAI; Update aborts it once a non-empty result arrives.
    /// </summary>
    Thread childThread;

    // AI模式
    public void OpenTOAI()
    {
        // Swaps the AI button for the AI panel before the search starts.
        AIbutton.SetActive(false);
        AIPanel.SetActive(true);
        // A fresh empty list marks the result as pending: Update waits while it is empty, and the
        // worker replaces it with the solver's list or null.
        NowAIlist = new List<string>();
        IsAi = true;
        UILoading.SetActive(true);
        // The search runs on its own thread, so frames, and the polling in Update, keep running
        // meanwhile.
        childThread = new Thread(ThreadToAI);
        childThread.Start();
    }

    public void ThreadToAI()
    {
        // Runs on the worker thread. Assigning NowAIlist is the only signal; Update picks it up on
        // the main thread.
        Huarongdao dao = new Huarongdao();
        NowAIlist = dao.Scan(NowMap);
    }

    void ToAILevel(int num)
    {
        // Draws entry num of the solver's list into GridPraent, one image per map index, so
        // GridPraent needs an image for every character of the string.
        string MapStr = NowAIlist[num];
        
        // Counts how many cells of each character have been drawn; the nth cell of a piece in
        // row-major order gets imgs[ch][n]. A big piece '1' at indices 1, 2, 5 and 6 gets sprites
        // 0 to 3: top-left, top-right, bottom-left, bottom-right.
        Dictionary<string, int> useImgs = new Dictionary<string, int>();
        for (int i = 0; i < MapStr.Length; i++)
        {
            char ch = MapStr[i];
            int usenums = 0;
            string ccStr = ch.ToString();
            // Only the digits 0 to 9 and the space are drawn. Any other character keeps the
            // image's previous sprite, though its colour is still set below.
            switch (ch)
            {
                case '0':
                    if (useImgs.ContainsKey(ccStr))
                    {
                        usenums = useImgs[ccStr];
                        usenums++;
                        useImgs[ccStr] = usenums;

                        GridPraent[i].sprite = imgs[ccStr][usenums];
                    }
                    else
                    {
                        useImgs.Add(ccStr, 0);
                        GridPraent[i].sprite = imgs[ccStr][0];
                    }
                    break;
                case '1':
                    if (useImgs.ContainsKey(ccStr))
                    {
                        usenums = useImgs[ccStr];
                        usenums++;
                        useImgs[ccStr] = usenums;

                        GridPraent[i].sprite = imgs[ccStr][usenums];
                    }
                    else
                    {
                        useImgs.Add(ccStr, 0);
                        GridPraent[i].sprite = imgs[ccStr][0];
                    }
                    break;
                case '2':
                    if (useImgs.ContainsKey(ccStr))
                    {
                        usenums = useImgs[ccStr];
                        usenums++;
                        useImgs[ccStr] = usenums;

                        GridPraent[i].sprite = imgs[ccStr][usenums];
                    }
                    else
                    {
                        useImgs.Add(ccStr, 0);
                        GridPraent[i].sprite = imgs[ccStr][0];
                    }
                    break;
                case '3':
                    if (useImgs.ContainsKey(ccStr))
                    {
                        usenums = useImgs[ccStr];
                        usenums++;
                        useImgs[ccStr] = usenums;

                        GridPraent[i].sprite = imgs[ccStr][usenums];
                    }
                    else
                    {
                        useImgs.Add(ccStr, 0);
                        GridPraent[i].sprite = imgs[ccStr][0];
                    }
                    break;
                case '4':
                    if (useImgs.ContainsKey(ccStr))
                    {
                        usenums = useImgs[ccStr];
                        usenums++;
                        useImgs[ccStr] = usenums;

                        GridPraent[i].sprite = imgs[ccStr][usenums];
                    }
                    else
                    {
                        useImgs.Add(ccStr, 0);
                        GridPraent[i].sprite = imgs[ccStr][0];
                    }
                    break;
                case '5':
                    if (useImgs.ContainsKey(ccStr))
                    {
                        usenums = useImgs[ccStr];
                        usenums++;
                        useImgs[ccStr] = usenums;

                        GridPraent[i].sprite = imgs[ccStr][usenums];
                    }
                    else
                    {
                        useImgs.Add(ccStr, 0);
                        GridPraent[i].sprite = imgs[ccStr][0];
                    }
                    break;
                case '6':
                    if (useImgs.ContainsKey(ccStr))
                    {
                        usenums = useImgs[ccStr];
                        usenums++;
                        useImgs[ccStr] = usenums;

                        GridPraent[i].sprite = imgs[ccStr][usenums];
                    }
                    else
                    {
                        useImgs.Add(ccStr, 0);
                        GridPraent[i].sprite = imgs[ccStr][0];
                    }
                    break;
                case '7':
                    if (useImgs.ContainsKey(ccStr))
                    {
                        usenums = useImgs[ccStr];
                        usenums++;
                        useImgs[ccStr] = usenums;

                        GridPraent[i].sprite = imgs[ccStr][usenums];
                    }
                    else
                    {
                        useImgs.Add(ccStr, 0);
                        GridPraent[i].sprite = imgs[ccStr][0];
                    }
                    break;

                case '8':
                    if (useImgs.ContainsKey(ccStr))
                    {
                        usenums = useImgs[ccStr];
                        usenums++;
                        useImgs[ccStr] = usenums;

                        GridPraent[i].sprite = imgs[ccStr][usenums];
                    }
                    else
                    {
                        useImgs.Add(ccStr, 0);
                        GridPraent[i].sprite = imgs[ccStr][0];
                    }
                    break;
                case '9':
                    if (useImgs.ContainsKey(ccStr))
                    {
                        usenums = useImgs[ccStr];
                        usenums++;
                        useImgs[ccStr] = usenums;

                        GridPraent[i].sprite = imgs[ccStr][usenums];
                    }
                    else
                    {
                        useImgs.Add(ccStr, 0);
                        GridPraent[i].sprite = imgs[ccStr][0];
                    }
                    break;
                // A free cell shows no sprite.
                case ' ':
                    GridPraent[i].sprite = null;
                    break;
            }
            // Every cell gets the same light grey tint, whatever its character.
            GridPraent[i].color = new Color(0.9f, 0.9f, 0.9f);
        }
    }

    /// <summary>
    /// Index into NowAIlist of the entry on show.
    /// </summary>
    int AInum;
    /// <summary>
    /// Board images in row-major order, indexed the same way as a map string.
    /// </summary>
    public Image[] GridPraent;
    public void ToChangeAILevel(int num)
    {
        // Moves by num entries and clamps to the list: at entry 0, num = -1 stays at 0. The upper
        // clamp runs last, so an empty list leaves AInum at -1 when ToAILevel is called.
        AInum += num;

        audios.PlayOneShot(pop2);

        if(AInum<0)
        {
            AInum = 0;
        }
        if(AInum >= NowAIlist.Count)
        {
            AInum = NowAIlist.Count - 1;
        }

        ToAILevel(AInum);
    }
    /// <summary>
    /// True from OpenTOAI until Update has handled the solver's result, whether a list or null.
    /// </summary>
    bool IsAi = false;
    public GameObject AIbutton;
    public GameObject AIPanel;
}
