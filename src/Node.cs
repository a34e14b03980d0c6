/// <summary>
/// One board of the solver's search: the 20-character map and the index of the board it came from
/// in the previous level of the search.
/// </summary>
public class Node
{
    public string map;
    public int parent;

    public Node(string map, int parent)
    {
        this.map = map;
        this.parent = parent;
    }
}
