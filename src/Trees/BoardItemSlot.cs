/// <summary>
/// One place on a board plot. An empty slot holds a PlantTree without a tree; Looked is true then.
/// </summary>
public class BoardItemSlot
{
    public PlantTree plantTree = new PlantTree();

    public BoardItemSlot(string index)
    {
        Index = index;
    }

    public string Index { get; private set; }

    public PlantTree PlantTree
    {
        get { return plantTree; }
    }

    public bool Looked
    {
        get { return plantTree.tree == null; }
    }

    public void AddTree(PlantTree plantTree)
    {
        this.plantTree = plantTree;
    }

    public void RemoveTree()
    {
        plantTree = new PlantTree();
    }
}
