using System.Collections.Generic;
using System.Text;
using UnityEngine;


/// <summary>
/// Breadth-first solver over a 4x5 board stored as a 20-character string. Spaces are empty cells
/// and each digit marks the cells of one piece.
/// </summary>
public class Huarongdao
{
    private HashSet<string> history = new HashSet<string>();
    private List<List<Node>> allNodes = new List<List<Node>>();

   
    List<Node> nextList;

    int index;

    enum Direct
    {
        Left = -1,
        Right = 1,
        Up = -4,
        Down = 4
    }

    /// <summary>
    /// Moves every cell of piece ch one step. The move fails if any cell would cross an edge or
    /// land on a non-empty cell. With first set, it also tries one further step that does not undo
    /// this one, counted as the same move.
    /// </summary>
    void Move(Direct dir, string map, char ch, bool first = true)
    {
        StringBuilder stringBuilder = new StringBuilder(map);
        stringBuilder.Replace(ch, ' ');

        for (int i = 0; i < 20; i++)
        {
            if (map[i] == ch)
            {
                int next = i + (int)dir;
                // i=7 moving Right has column 3 and is blocked. Vertical overflow is caught by the
                // next range check.
                int column = i % 4;
                if (
                   ((dir == Direct.Left) && column == 0) || //边界
                   ((dir == Direct.Right) && column == 3) || //边界
                    next < 0 || next >= 20 ||//边界
                    stringBuilder[next] != ' ')
                {
                    return;
                }
                stringBuilder[next] = ch;

            }
        }
        string newmap = stringBuilder.ToString();
        // A two-step result shares the parent index of the one-step node, so both count as one
        // move. A board already seen is not added again, but a two-step move may still pass
        // through it.
        if (!IsDuplicate(newmap))
        {
            nextList.Add(new Node(newmap, index));
        }
        if (first)
        {
            if (dir != Direct.Right)
            {
                Move(Direct.Left, newmap, ch, false);
            }
            if (dir != Direct.Left)
            {
                Move(Direct.Right, newmap, ch, false);
            }
            if (dir != Direct.Down)
            {
                Move(Direct.Up, newmap, ch, false);
            }
            if (dir != Direct.Up)
            {
                Move(Direct.Down, newmap, ch, false);
            }
        }
    }

    bool IsDuplicate(string map)
    {
        StringBuilder stringBuilder = new StringBuilder(map);
        // Pieces 3,4,6 and 7,8,9 are folded into 1 and 0, so swapping same-shaped pieces gives a
        // repeated state.
        stringBuilder.Replace('3', '1').Replace('4', '1').Replace('6', '1').Replace('7', '0').Replace('8', '0').Replace('9', '0');

        if (history.Add(stringBuilder.ToString()) == false)
        {
            return true;
        }
        StringBuilder mirror = new StringBuilder(stringBuilder.ToString());
        //左右镜像
        for (int i = 0; i < 20; i++)
        {
            int mirrorColumn = 3 - i % 4;
            int row = i / 4;
            mirror[row * 4 + mirrorColumn] = stringBuilder[i];
        }

        // A board whose left-right mirror was already seen is also treated as visited. A symmetric
        // board is its own mirror, just added above, and is new.
        if (mirror.ToString() != stringBuilder.ToString() && history.Contains(mirror.ToString()))
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// 输出路径
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public List<string> Print(int index)
    {
        List<string> result = new List<string>();
        int nodeIndex = index;
        // Walks parent indexes back from the last level, so the list runs from the solved board to
        // the start.
        for (int i = allNodes.Count - 1; i >= 0; i--)
        {
            string map = allNodes[i][nodeIndex].map;
            nodeIndex = allNodes[i][nodeIndex].parent;
            result.Add(map);
        }
        return result;
    }
    public List<string> Scan(string mapMessage)
    {
        List<Node> currentList = new List<Node>() {
                new Node(mapMessage,0)
            };
        while (currentList.Count > 0)
        {
            allNodes.Add(currentList);
            nextList = new List<Node>();

            index = 0;
            while (index < currentList.Count)
            {
                string map = currentList[index].map;
                // Solved when piece 2 covers bottom-row cells 17 and 18.
                if (map[17] == '2' && map[18] == '2')
                {
                    return Print(index);
                }
                for (char ch = '0'; ch <= '9'; ch++)
                {
                    Move(Direct.Left, map, ch);
                    Move(Direct.Right, map, ch);
                    Move(Direct.Up, map, ch);
                    Move(Direct.Down, map, ch);
                }
                index++;
            }
            currentList = nextList;
        }
        Debug.Log("无解");
        // Null means every reachable state was explored without a solution.
        return null;
    }


}
