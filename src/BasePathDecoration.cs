/*
 * Path piece that links itself to same-type pieces one segment away on the map grid, in four
 * directions. It drops its old links whenever it is placed, loaded or fails a drop, then searches
 * again. Links are stored in a four-slot array, and slot i here pairs with slot (i + 2) % 4 on the
 * neighbour. After relinking, this piece and each linked neighbour pick a mesh variant through the
 * abstract GetVariant and ApplyVariant pair, so a subclass can choose its shape from which slots
 * are filled.
 */
using UnityEngine;
using SmartLocalization;


/// <summary>
/// Implements possible shapes that Path can have: long roads, curves, and splits
/// </summary>
public abstract class BasePathDecoration : PathFence
{
    /// <summary>
    /// World length of one segment. AppendNodes divides it by Map.SECTOR_SIZE to get how many
    /// sectors away a neighbour sits.
    /// </summary>
    private static readonly float SEGMENT_LENGTH = 1.5f;
    [SerializeField] protected Mesh[] _variants;
    [SerializeField] protected MeshFilter _meshFilter;

    protected BoxCollider[] _colliders;

    private int _sectorX;
    private int _sectorY;

    protected int _currentVariant;

    protected abstract int GetVariant();
    protected abstract void ApplyVariant(int variant);
    protected abstract bool MatchesType(Object other);

    /// <summary>
    /// The left, top, right and bottom properties read slots 0 to 3. Links are kept in both
    /// directions: the piece in slot i holds this piece in its slot (i + 2) % 4.
    /// </summary>
    private BasePathDecoration[] _children = new BasePathDecoration[4];

    protected override void Awake()
    {
        if (_meshFilter == null) _meshFilter = GetComponentInChildren<MeshFilter>();

        if (_colliders == null) _colliders = GetComponentsInChildren<BoxCollider>();

        // If enabled lightmap data is present, the UV2 of every variant mesh is offset for each
        // renderer entry, so a variant swapped in later follows the same lightmap layout. The
        // renderer then takes the shared vertex-lit palette material.
        PrefabLightmapData lightmapData = GetComponent<PrefabLightmapData>();
        if (lightmapData != null && lightmapData.enabled)
        {
            bool changed = false;

            for (int i = 0; i < lightmapData.rendererInfo.Length; i++)
                for (int j = 0; j < _variants.Length; j++)
                    changed |= PrefabLightmapData.OffsetUV2(_variants[j], lightmapData.rendererInfo[i].lightmapScaleOffset, lightmapData.rendererInfo[i].verifier);

            _meshFilter.GetComponent<MeshRenderer>().material = DynamicResources.instance.vertLightPalette;
        }
        base.Awake();
    }

    public override void SetCollidersEnabled(bool enabled)
    {
        Utils.ForEach(_colliders, (BoxCollider c) => { c.enabled = enabled; });
    }

    protected override void OnGameLoaded()
    {
        base.OnGameLoaded();

        // Relinking waits one frame and runs only if the object is active.
        if (gameObject.activeSelf)
            RunNextFrame(() => Apply());
    }

    public void Apply()
    {
        OnTargetPositionChanged(transform.position, true);
    }

    protected override void OnTargetPositionChanged(Vector3 position, bool canDrop)
    {
        // Old links are cleared even when canDrop is false, so a piece that cannot drop ends up
        // with no links.
        BreakConnection(this);

        if (canDrop)
        {
            AppendNodes(position);
            ChangeVariant(GetVariant());

            // Neighbours found by AppendNodes now hold a link back to this piece, so their shape
            // is recomputed as well.
            foreach (BasePathDecoration manager in _children)
                if (manager != null)
                    manager.ChangeVariant(manager.GetVariant());
        }
    }

    protected override void OnDropFailed(DropResult result)
    {
        base.OnDropFailed(result);

        OnTargetPositionChanged(transform.position, true);
    }

    public override Bounds GetBounds()
    {
        return new Bounds(transform.position, Vector3.one * Map.SECTOR_SIZE);
    }

    public virtual Bounds GetRealBounds()
    {
        return base.GetBounds(); 
    }

    public override bool CanRotate()
    {
        return false;
    }
    
    protected override Vector3 GetNewPosition(Vector3 hoverPosition)
    {
        // Once linked, the piece returns the hoverPosition member rather than the argument, and
        // keeps its current height.
        if (left || top || right || bottom)
        {            
            Vector3 pos = this.hoverPosition;
            pos.y = transform.position.y;
            return pos;
        }


        return base.GetNewPosition(hoverPosition);
    }

    private void BreakConnection(BasePathDecoration node)
    {
        if (node == null) 
            return;

        BasePathDecoration[] children = node._children;
        for (int i = 0; i < children.Length; i++)
        {
            BasePathDecoration child = children[i];
            if (child != null)
            {
                // On the neighbour, slot (i + 2) % 4 is the one that points back here. For
                // example, a neighbour in slot 0 holds this piece in slot 2.
                child._children[(i + 2) % 4] = null;
                child.ChangeVariant(child.GetVariant());
            }
        }

        node._children = new BasePathDecoration[4];
        ChangeVariant(GetVariant());
    }

    private void AppendNodes(Vector3 position)
    {           
        GameController.map.GetCoordinates(position, out _sectorX, out _sectorY);

        Map map = GameController.map;
        // Integer division: a SECTOR_SIZE of 0.5 would give 3 sectors. The rows follow slot order:
        // +x, -y, -x, +y.
        var len = (int)(SEGMENT_LENGTH / Map.SECTOR_SIZE);
        var positions = new int[,] {
            { _sectorX + len, _sectorY },
            { _sectorX, _sectorY - len },
            { _sectorX - len, _sectorY },
            { _sectorX, _sectorY + len },
        };

        for (int i = 0; i < positions.GetLength(0); i++)
        {
            int x = positions[i, 0];
            int y = positions[i, 1];
            Object other = map.GetObject(x, y);
            // Empty cells, this object and objects that MatchesType rejects are skipped. The cast
            // and field writes below assume that any match is a BasePathDecoration.
            if (other != null && other != this && MatchesType(other))
            {
                BasePathDecoration manager = other as BasePathDecoration;
                _children[i] = manager;
                manager._children[(i + 2 ) % 4] = this;
            }
        }
    }

    private void ChangeVariant(int variant)
    {
        ApplyVariant(variant);
    }


    public override void Dispose()
    {
        BreakConnection(this);

        base.Dispose();
    }

    public override void WriteState(ES2Writer writer)
    {
        base.WriteState(writer);
        // The variant is saved as a single byte, and ReadState reads it back the same way.
        writer.Write((byte)_currentVariant);
    }

    public override void ReadState(StateReader reader)
    {
        base.ReadState(reader);
        _currentVariant = reader.Read<byte>();
    }

    public BasePathDecoration left { get { return _children[0]; } }
    public BasePathDecoration top { get { return _children[1]; } }
    public BasePathDecoration right { get { return _children[2]; } }
    public BasePathDecoration bottom { get { return _children[3]; } }
    public bool isSingle { get { return left == null && top == null && right == null && bottom == null; } }
}
