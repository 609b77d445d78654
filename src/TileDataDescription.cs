/*
 * Holds a rectangular tile map of room layouts in three flat per-cell arrays (tile type, attribute
 * flags, collider marks), each indexed x + z * tilesX, and builds Unity scene objects from it.
 * AddRoomRect, AddSecretRoomRect and RemoveRect edit the map. They grow or shift the grid through
 * EnsureSizeForRect, SetGridSize and PushObjects, then rewrite border cells into walls, corners
 * and inner corners so that adjoining or overlapping rooms merge. GenerateTileData calls
 * DestroyGeneratedData, instantiates prefabs from tileSet for every cell (with extra hidden
 * geometry for cells flagged SECRET), then builds colliders. Cell (x, z) is centred at world (5x,
 * 0, 5z) on a 5-unit tile.
 */
using System;
using UnityEngine;

/// <summary>
/// Serializable so Unity can store the whole grid, including the parallel arrays, as part of the
/// object that holds it.
/// </summary>
[Serializable]
public class TileDataDescription {

    /// <summary>
    /// Source of the tile prefabs, the wall collider prefab and the physics material used during
    /// generation; it must be assigned before GenerateTileData runs.
    /// </summary>
    public TileSet tileSet;

    /// <summary>
    /// Focus rectangle in cell units as written by SetFocusRect: the origin cell plus a width and
    /// depth that count cells from the origin up to an exclusive far edge.
    /// </summary>
    public int focusRectX;
    public int focusRectZ;
    public int focusRectWidth;
    public int focusRectDepth;

    /// <summary>
    /// Grid dimensions in cells; tilesX is also the row stride of every flat array, so it may only
    /// change together with the arrays, as SetGridSize does.
    /// </summary>
    public int tilesX;
    public int tilesZ;

    /// <summary>
    /// Per-cell tile type and attribute flags, each tilesX * tilesZ long, with cell (x, z) at index
    /// x + z * tilesX. The corner defaults in AddRoomRect show the side flags: LEFT is the low-x
    /// side, RIGHT high-x, BACK low-z and FORWARD high-z.
    /// </summary>
    public TileType[] tileType;
    public TileAttributes[] tileAttributes;

    /// <summary>
    /// Marks cells already covered by a wall collider run; GenerateColliders reallocates it at the
    /// start and uses it to avoid starting a second run from a covered cell.
    /// </summary>
    public bool[] hasCollider;

    /// <summary>
    /// World box of the whole grid with zero height, recomputed by SetGridSize from GetGridCenter
    /// and GetGridSize.
    /// </summary>
    public Bounds bounds;

    /// <summary>
    /// World length of one tile edge. OBJECT_SNAP is half of it, 2.5, the distance from a tile
    /// centre to its edge, used to centre the grid and to trim collider runs.
    /// </summary>
    public const float TILE_SIZE = 5f;
    public const float OBJECT_SNAP = TILE_SIZE / 2f;
    /// <summary>
    /// TILE_SIZE on x and z with zero height.
    /// </summary>
    public static readonly Vector3 TILE_SIZE_VECTOR = new Vector3( TILE_SIZE, 0f, TILE_SIZE );

    /// <summary>
    /// True for the three tile kinds that can end a collider run in GenerateColliders.
    /// </summary>
    public bool IsInnerCornerOrCorner(TileType tileType) {
        return tileType == TileType.CORNER || tileType == TileType.INNER_CORNER || tileType == TileType.DIAGONAL_INNER_CORNER;
    }

    /// <summary>
    /// True only when every bit of the given mask is set on the cell, so a combined mask such as
    /// LEFT_BACK requires all of its bits.
    /// </summary>
    public bool HasAttributes(int x, int z, TileAttributes attributes) {
        return (attributes & GetAttributes(x, z)) == attributes;
    }

    /// <summary>
    /// Replaces all flags of the cell. Like every per-cell accessor here it does no range check, so
    /// x must be below tilesX and z below tilesZ, otherwise the index wraps into another row or
    /// leaves the array.
    /// </summary>
    public void OverwriteAttributes(int x, int z, TileAttributes attributes) {
        tileAttributes[x + (z * tilesX)] = attributes;
    }

    /// <summary>
    /// Read-modify-write helpers: OR adds the mask bits, AND with the complement clears them, and
    /// all other bits stay as they were.
    /// </summary>
    public void SetAttributesOn(int x, int z, TileAttributes attributeMask) {
        OverwriteAttributes(x, z, (GetAttributes(x, z) | attributeMask));
    }

    public void SetAttributesOff(int x, int z, TileAttributes attributeMask) {
        OverwriteAttributes(x, z, (GetAttributes(x,z) & ~attributeMask));
    }

    /// <summary>
    /// Rectangle variants take half-open ranges, min inclusive and max exclusive, the same
    /// convention AddRoomRect and GetGridRectIndices use; min equal to max touches no cell.
    /// </summary>
    public void SetAttributesOn(int minX, int minZ, int maxX, int maxZ, TileAttributes attributeMask) {
        for(int x = minX; x < maxX; ++x) {
            for(int z = minZ; z < maxZ; ++z) {
                OverwriteAttributes(x, z, (GetAttributes(x, z) | attributeMask));
            }
        }
    }

    public void SetAttributesOff(int minX, int minZ, int maxX, int maxZ, TileAttributes attributeMask) {
        for(int x = minX; x < maxX; ++x) {
            for(int z = minZ; z < maxZ; ++z) {
                OverwriteAttributes(x, z, (GetAttributes(x, z) & ~attributeMask));
            }
        }
    }
    
    /// <summary>
    /// XOR flips each bit in the mask, clearing set bits and setting clear ones. AddRoomRect uses
    /// it with Z_MASK or X_MASK to flip a corner's side bits along one axis when the corner becomes
    /// an inner corner.
    /// </summary>
    public void ToggleAttributesInMask(int x, int z, TileAttributes attributeMask) {
        OverwriteAttributes(x, z, GetAttributes(x, z) ^ attributeMask);
    }
	
    /// <summary>
    /// These three keep only the bits covered by DIRECTION_MASK, X_MASK or Z_MASK.
    /// </summary>
    public TileAttributes GetDirection(int x, int z) {
        return GetAttributes(x, z) & (TileAttributes.DIRECTION_MASK);
    }
	
    public TileAttributes GetXDirection(int x, int z) {
        return GetAttributes(x, z) & (TileAttributes.X_MASK);
    }
	
    public TileAttributes GetZDirection(int x, int z) {
        return GetAttributes(x, z) & (TileAttributes.Z_MASK);
    }




    /// <summary>
    /// Converts world coordinates to cell indices by dividing by TILE_SIZE. Floor rounds down, so
    /// 12 gives 2 and -1 gives -1. The Ceil variant gives 3 for 12, which GetGridRectIndices uses
    /// as an exclusive upper bound.
    /// </summary>
    public void GetGridIndicesFloor(float x, float z, out int indexX, out int indexZ) {
        indexX = Mathf.FloorToInt( x / TILE_SIZE );
        indexZ = Mathf.FloorToInt( z / TILE_SIZE );
    }

    public void GetGridIndicesCeil(float x, float z, out int indexX, out int indexZ) {
        indexX = Mathf.CeilToInt( x / TILE_SIZE );
        indexZ = Mathf.CeilToInt( z / TILE_SIZE );
    }

    /// <summary>
    /// Returns the world centre of a cell at ground height; cell (3, 2) gives (15, 0, 10). The
    /// float overload accepts fractional cell positions.
    /// </summary>
    public Vector3 GetTilePosition(int x, int z) {
        return new Vector3(TILE_SIZE * x, 0, TILE_SIZE * z);
    }

    public Vector3 GetTilePosition(float x, float z) {
        return new Vector3(TILE_SIZE * x, 0, TILE_SIZE * z);
    }

    /// <summary>
    /// World size of the grid, 5 units per cell, with zero height.
    /// </summary>
    public Vector3 GetGridSize() {
        return new Vector3( TILE_SIZE * tilesX, 0, TILE_SIZE * tilesZ );
    }

    /// <summary>
    /// Cells are centred on multiples of TILE_SIZE, so the grid spans from -2.5 to 5 * tilesX -
    /// 2.5. For tilesX = 4 that is -2.5 to 17.5, and the centre x is 10 - 2.5 = 7.5.
    /// </summary>
    public Vector3 GetGridCenter() {
        return new Vector3( TILE_SIZE * tilesX / 2f - OBJECT_SNAP, 0, TILE_SIZE * tilesZ / 2f - OBJECT_SNAP );
    }

    /// <summary>
    /// Resizes the grid while keeping every cell at the same (x, z). Cells in the overlap of the
    /// old and new sizes are copied, new cells get default values, and cells beyond the new size
    /// are dropped. The index is recomputed with the new stride: going from 3x2 to 4x2, cell (2, 1)
    /// moves from index 5 to index 6.
    /// </summary>
    public void SetGridSize(int newX, int newZ) {
        TileType[] newType = new TileType[newX * newZ];
        bool[] newHasCollider = new bool[newX * newZ];
        TileAttributes[] newAttributes = new TileAttributes[newX * newZ];

        // These reads go through the accessors, which use the old tilesX, so tilesX and the arrays
        // are replaced only after this loop.
        for(int x = 0; x < Mathf.Min(newX, tilesX); ++x) {
            for(int z = 0; z < Mathf.Min(newZ, tilesZ); ++z) {
                int newXZ = x + (z * newX);
                newType[newXZ] = GetTile(x, z);
                newHasCollider[newXZ] = HasCollider(x, z);
                newAttributes[newXZ] = GetAttributes(x, z);
            }
        }

        tilesX = newX;
        tilesZ = newZ;

        tileType = newType;
        hasCollider = newHasCollider;
        tileAttributes = newAttributes;

        // Needs tilesX and tilesZ already updated, since both helpers read them.
        bounds = new Bounds(GetGridCenter(), GetGridSize());
    }

    public bool HasCollider(int x, int z) {
        return hasCollider[x + (z * tilesX)];
    }

    public TileType GetTile(int x, int z) {
        return tileType[x + (z * tilesX)];
    }

    public TileAttributes GetAttributes(int x, int z) {
        return tileAttributes[x + (z * tilesX)];
    }

    public void SetHasCollider(int x, int z, bool val) {
        hasCollider[x + (z * tilesX)] = val;
    }

    public void SetTile(int x, int z, TileType tile) {
        tileType[x + (z * tilesX)] = tile;
    }

    /// <summary>
    /// Stores the cell rectangle spanned by two world points given in either order, with the lower
    /// edge floored and the upper edge ceiled by GetGridRectIndices.
    /// </summary>
    public void SetFocusRect(Vector3 from, Vector3 to) {
        int minX;
        int minZ;
        int maxX;
        int maxZ;
        GetGridRectIndices(from, to, out minX, out minZ, out maxX, out maxZ);
        focusRectX = minX;
        focusRectZ = minZ;
        focusRectWidth = maxX - minX;
        focusRectDepth = maxZ - minZ;
    }

    /// <summary>
    /// World position of the origin cell's centre and the world size of the focus rect, 5 units per
    /// cell.
    /// </summary>
    public Vector3 GetFocusRectPosition() {
        return new Vector3(focusRectX * TILE_SIZE, 0f, focusRectZ * TILE_SIZE);
    }

    public Vector3 GetFocusRectSize() {
        return new Vector3(focusRectWidth * TILE_SIZE, 0f, focusRectDepth * TILE_SIZE);
    }

    /// <summary>
    /// Turns two world points, given in any order, into a half-open cell rectangle by flooring the
    /// smaller coordinate and ceiling the larger. Start (12, 0, 3) and end (2, 0, 8) give minX 0,
    /// maxX 3, minZ 0, maxZ 2.
    /// </summary>
    public void GetGridRectIndices(Vector3 start, Vector3 end, out int minX, out int minZ, out int maxX, out int maxZ) {
        float fromX = Mathf.Min(start.x, end.x);
        float toX = Mathf.Max(start.x, end.x);
        float fromZ = Mathf.Min(start.z, end.z);
        float toZ = Mathf.Max(start.z, end.z);

        GetGridIndicesFloor(fromX, fromZ, out minX, out minZ);
        GetGridIndicesCeil(toX, toZ, out maxX, out maxZ);
    }

    /// <summary>
    /// Grows the grid so the half-open rect fits. pushX and pushZ return how far existing content
    /// was shifted toward higher indices to make room for negative minimums, and callers must add
    /// them to their own coordinates, as AddRoomRect does. Example: tilesX 10, minX -3, maxX 12
    /// gives pushX 3 and expandX 3 + 2 = 5, so the grid becomes 15 wide and the shifted rect 0 to
    /// 15 fits exactly.
    /// </summary>
    public void EnsureSizeForRect(int minX, int minZ, int maxX, int maxZ, out int pushX, out int pushZ) {
        pushX = 0;
        pushZ = 0;

        if (minX < 0 || minZ < 0) {
            // Min with 0 makes the push zero on an axis whose minimum is not negative, so only the
            // negative axis shifts.
            pushX = Mathf.Abs(Mathf.Min(minX, 0));
            pushZ = Mathf.Abs(Mathf.Min(minZ, 0));

            int expandX = pushX;
            int expandZ = pushZ;

            minX = Mathf.Max(0, minX);
            minZ = Mathf.Max(0, minZ);

            // The overflow is measured against the unshifted maxX. Added to the push, it makes the
            // new size maxX + pushX, which is exactly the shifted upper bound.
            if (maxX > tilesX) {
                expandX += maxX - tilesX;
            }
            if (maxZ > tilesZ) {
                expandZ += maxZ - tilesZ;
            }

            // The grid grows before PushObjects runs because the shift writes into arrays of the
            // current size; content shifted past the old size needs that room.
            SetGridSize(tilesX + expandX, tilesZ + expandZ);

            PushObjects(pushX, pushZ);
        
        } else {
            // No negative minimum: the grid only grows, never shrinks, and nothing shifts.
            if (maxX > tilesX || maxZ > tilesZ) {
                SetGridSize(Mathf.Max(maxX, tilesX), Mathf.Max(maxZ, tilesZ));
            }
        }
    }

    /// <summary>
    /// Builds an ordinary room, then flags every cell of the rectangle, borders included, as
    /// SECRET; GenerateTileObjects and GenerateColliders read that flag to create hidden geometry
    /// and the trigger.
    /// </summary>
    public void AddSecretRoomRect(int minX, int minZ, int maxX, int maxZ) {
        AddRoomRect(minX, minZ, maxX, maxZ);
        SetAttributesOn(minX, minZ, maxX, maxZ, TileAttributes.SECRET);
    }

    /// <summary>
    /// Carves a room into the half-open rect. Its four corner cells, four edge runs and interior
    /// are rewritten against what already lies there, so a room drawn over or beside another merges
    /// with it. A rect narrower than 2 cells on either axis is ignored, and a 2-wide room has only
    /// corner cells.
    /// </summary>
    public void AddRoomRect(int minX, int minZ, int maxX, int maxZ) {
        if (maxX - minX < 2 || maxZ - minZ < 2) {
            return;
        }
        int pushX;
        int pushZ;
        EnsureSizeForRect(minX, minZ, maxX, maxZ, out pushX, out pushZ);

        // Shift the rect by the amount the content was pushed, so it still lines up with the tiles
        // it was meant to cover.
        minX += pushX;
        minZ += pushZ;

        maxX += pushX;
        maxZ += pushZ;

        // The upper bounds are exclusive, so the far corners sit at maxX - 1 and maxZ - 1.
        int x = minX;
        int z = minZ;
        TileType tile = GetTile(x, z);
        // Lower-left corner (minX, minZ). An existing wall facing FORWARD or RIGHT becomes an inner
        // corner. An existing corner may become a straight wall or a diagonal inner corner. Any
        // other tile becomes a fresh LEFT_BACK corner. Floor and inner corners are kept, because
        // this cell is already inside another room.
        switch(tile) {
            case TileType.WALL: {
                if(HasAttributes(x, z, TileAttributes.FORWARD)) {
                    SetTile(x, z, TileType.INNER_CORNER);
                    OverwriteAttributes(x, z, TileAttributes.RIGHT | TileAttributes.BACK | TileAttributes.DIRECTION_FORWARD);
                } else if(HasAttributes(x, z, TileAttributes.RIGHT)) {
                    SetTile(x, z, TileType.INNER_CORNER);
                    OverwriteAttributes(x, z, TileAttributes.LEFT | TileAttributes.FORWARD | TileAttributes.DIRECTION_RIGHT);
                }
            } break;
            case TileType.CORNER: {
                if(HasAttributes(x, z, TileAttributes.RIGHT_BACK)) {
                    SetTile(x, z, TileType.WALL);
                    OverwriteAttributes(x, z, TileAttributes.BACK);
                } else if(HasAttributes(x, z, TileAttributes.LEFT_FORWARD)) {
                    SetTile(x, z, TileType.WALL);
                    OverwriteAttributes(x, z, TileAttributes.LEFT);
                } else if(HasAttributes(x, z, TileAttributes.RIGHT_FORWARD)) {
                    // The old RIGHT_FORWARD flags stay, and GenerateTileObjects reads them to pick
                    // the LBRF diagonal prefab, which joins this room's corner with the old one.
                    SetTile(x, z, TileType.DIAGONAL_INNER_CORNER);
                }
            } break;
            case TileType.INNER_CORNER: {
              

            } break;
            case TileType.FLOOR: {
            } break;
            default: {
                SetTile(x, z, TileType.CORNER);
                OverwriteAttributes(x, z, TileAttributes.LEFT_BACK);
            } break;
        }

        // Upper-left corner, with the lower-left rules mirrored in z. A BACK or RIGHT wall of a
        // neighbouring room becomes an inner corner whose DIRECTION flag records the old wall's
        // side. A RIGHT_FORWARD or LEFT_BACK corner merges into a FORWARD or LEFT wall, a
        // RIGHT_BACK corner turns diagonal, and any other tile becomes LEFT_FORWARD.
        x = minX;
        z = maxZ - 1;
        tile = GetTile(x, z);
        switch(tile) {
            case TileType.WALL: {
                if(HasAttributes(x, z, TileAttributes.BACK)) {
                    SetTile(x, z, TileType.INNER_CORNER);
                    OverwriteAttributes(x, z, TileAttributes.RIGHT | TileAttributes.FORWARD | TileAttributes.DIRECTION_BACK);
                } else if(HasAttributes(x, z, TileAttributes.RIGHT)) {
                    SetTile(x, z, TileType.INNER_CORNER);
                    OverwriteAttributes(x, z, TileAttributes.LEFT | TileAttributes.BACK | TileAttributes.DIRECTION_RIGHT);
                }
            } break;
            case TileType.CORNER: {
                if(HasAttributes(x, z, TileAttributes.RIGHT_FORWARD)) {
                    SetTile(x, z, TileType.WALL);
                    OverwriteAttributes(x, z, TileAttributes.FORWARD);
                } else if(HasAttributes(x, z, TileAttributes.LEFT_BACK)) {
                    SetTile(x, z, TileType.WALL);
                    OverwriteAttributes(x, z, TileAttributes.LEFT);
                } else if(HasAttributes(x, z, TileAttributes.RIGHT_BACK)) {
                    SetTile(x, z, TileType.DIAGONAL_INNER_CORNER);
                }
            } break;
            case TileType.INNER_CORNER: {
            } break;
            case TileType.FLOOR: {
            } break;
            default: {
                SetTile(x, z, TileType.CORNER);
                OverwriteAttributes(x, z, TileAttributes.LEFT_FORWARD);
            } break;
        }

        // Lower-right corner, mirrored in x. FORWARD or LEFT walls become inner corners, a
        // RIGHT_FORWARD or LEFT_BACK corner merges into a RIGHT or BACK wall, a LEFT_FORWARD
        // corner turns diagonal, and any other tile becomes RIGHT_BACK.
        x = maxX - 1;
        z = minZ;
        tile = GetTile(x, z);
        switch(tile) {
            case TileType.WALL: {
                if(HasAttributes(x, z, TileAttributes.FORWARD)) {
                    SetTile(x, z, TileType.INNER_CORNER);
                    OverwriteAttributes(x, z, TileAttributes.LEFT | TileAttributes.BACK | TileAttributes.DIRECTION_FORWARD);
                } else if(HasAttributes(x, z, TileAttributes.LEFT)) {
                    SetTile(x, z, TileType.INNER_CORNER);
                    OverwriteAttributes(x, z, TileAttributes.RIGHT | TileAttributes.FORWARD | TileAttributes.DIRECTION_LEFT);
                }
            } break;
            case TileType.CORNER: {
                if(HasAttributes(x, z, TileAttributes.RIGHT_FORWARD)) {
                    SetTile(x, z, TileType.WALL);
                    OverwriteAttributes(x, z, TileAttributes.RIGHT);
                } else if(HasAttributes(x, z, TileAttributes.LEFT_BACK)) {
                    SetTile(x, z, TileType.WALL);
                    OverwriteAttributes(x, z, TileAttributes.BACK);
                } else if(HasAttributes(x, z, TileAttributes.LEFT_FORWARD)) {
                    SetTile(x, z, TileType.DIAGONAL_INNER_CORNER);
                }
            } break;
            case TileType.INNER_CORNER: {
            } break;
            case TileType.FLOOR: {
            } break;
            default: {
                SetTile(x, z, TileType.CORNER);
                OverwriteAttributes(x, z, TileAttributes.RIGHT_BACK);
            } break;
        }


        // Upper-right corner, mirrored on both axes, with RIGHT_FORWARD as the fresh corner and a
        // LEFT_BACK corner turning diagonal.
        x = maxX - 1;
        z = maxZ - 1;
        tile = GetTile(x, z);
        switch(tile) {
            case TileType.WALL: {
                if(HasAttributes(x, z, TileAttributes.BACK)) {
                    SetTile(x, z, TileType.INNER_CORNER);
                    OverwriteAttributes(x, z, TileAttributes.LEFT | TileAttributes.FORWARD | TileAttributes.DIRECTION_BACK);
                } else if(HasAttributes(x, z, TileAttributes.LEFT)) {
                    SetTile(x, z, TileType.INNER_CORNER);
                    OverwriteAttributes(x, z, TileAttributes.RIGHT | TileAttributes.BACK | TileAttributes.DIRECTION_LEFT);
                }
            } break;
            case TileType.CORNER: {
                if(HasAttributes(x, z, TileAttributes.RIGHT_BACK)) {
                    SetTile(x, z, TileType.WALL);
                    OverwriteAttributes(x, z, TileAttributes.RIGHT);
                } else if(HasAttributes(x, z, TileAttributes.LEFT_FORWARD)) {
                    SetTile(x, z, TileType.WALL);
                    OverwriteAttributes(x, z, TileAttributes.FORWARD);
                } else if(HasAttributes(x, z, TileAttributes.LEFT_BACK)) {
                    SetTile(x, z, TileType.DIAGONAL_INNER_CORNER);
                }
            } break;
            case TileType.INNER_CORNER: {
               
            } break;
            case TileType.FLOOR: {
            } break;
            default: {
                SetTile(x, z, TileType.CORNER);
                OverwriteAttributes(x, z, TileAttributes.RIGHT_FORWARD);
            } break;
        }

        // Left edge, without the two corner cells handled above.
        x = minX;
        z = minZ + 1;
        for(; z < maxZ - 1; ++z) {
            tile = GetTile(x, z);
            switch(tile) {
                // A RIGHT wall here is the right edge of a neighbouring room sharing this column,
                // so the rooms open into each other. The cell becomes floor, and DIRECTION_RIGHT
                // records the removed wall, which GenerateTileObjects draws when the cell is
                // secret.
                case TileType.WALL: {
                    if(HasAttributes(x, z, TileAttributes.RIGHT)) {
                        SetTile(x, z, TileType.FLOOR);
                        SetAttributesOn(x, z, TileAttributes.DIRECTION_RIGHT);
                    } else if(HasAttributes(x, z, TileAttributes.BACK)) {
                        SetTile(x, z, TileType.INNER_CORNER);
                        OverwriteAttributes(x, z, TileAttributes.RIGHT | TileAttributes.FORWARD | TileAttributes.DIRECTION_BACK);
                    } else if(HasAttributes(x, z, TileAttributes.FORWARD)) {
                        SetTile(x, z, TileType.INNER_CORNER);
                        OverwriteAttributes(x, z, TileAttributes.RIGHT | TileAttributes.BACK | TileAttributes.DIRECTION_FORWARD);
                    }
                } break;
                // A corner that already has LEFT simply continues as a LEFT wall. Any other corner
                // becomes an inner corner with its z-side bits flipped by XOR with Z_MASK, while
                // its x-side bits are kept.
                case TileType.CORNER: {
                    if(HasAttributes(x, z, TileAttributes.LEFT)) {
                        SetTile(x, z, TileType.WALL);
                        OverwriteAttributes(x, z, TileAttributes.LEFT);
                    } else {
                        SetTile(x, z, TileType.INNER_CORNER);
                        ToggleAttributesInMask(x, z, TileAttributes.Z_MASK);
                    }
                } break;
                // An inner corner with RIGHT becomes a plain wall and keeps its flags.
                case TileType.INNER_CORNER: {
                    if(HasAttributes(x, z, TileAttributes.RIGHT)) {
                        SetTile(x, z, TileType.WALL);
                    }
                } break;
                // Floor here means another room already covers the cell, so it stays floor, and
                // DIRECTION_LEFT marks where this room's wall would have stood.
                case TileType.FLOOR: {
                    SetAttributesOn(x, z, TileAttributes.DIRECTION_LEFT);
                } break;
                // Empty or any other tile becomes this room's LEFT wall.
                default: {
                    SetTile(x, z, TileType.WALL);
                    OverwriteAttributes(x, z, TileAttributes.LEFT);
                } break;
            }
        }

        // Right edge, the left-edge rules mirrored in x: LEFT walls open into floor, corners with
        // RIGHT continue as RIGHT walls, and existing floor gains DIRECTION_RIGHT.
        x = maxX - 1;
        z = minZ + 1;
        for(; z < maxZ - 1; ++z) {
            tile = GetTile(x, z);
            switch(tile) {
                case TileType.WALL: {
                    if(HasAttributes(x, z, TileAttributes.LEFT)) {
                        SetTile(x, z, TileType.FLOOR);
                        SetAttributesOn(x, z, TileAttributes.DIRECTION_LEFT);
                    } else if(HasAttributes(x, z, TileAttributes.BACK)) {
                        SetTile(x, z, TileType.INNER_CORNER);
                        OverwriteAttributes(x, z, TileAttributes.LEFT | TileAttributes.FORWARD | TileAttributes.DIRECTION_BACK);
                    } else if(HasAttributes(x, z, TileAttributes.FORWARD)) {
                        SetTile(x, z, TileType.INNER_CORNER);
                        OverwriteAttributes(x, z, TileAttributes.LEFT | TileAttributes.BACK | TileAttributes.DIRECTION_FORWARD);
                    }
                } break;
                case TileType.CORNER: {
                    if(HasAttributes(x, z, TileAttributes.RIGHT)) {
                        SetTile(x, z, TileType.WALL);
                        OverwriteAttributes(x, z, TileAttributes.RIGHT);
                    } else {
                        SetTile(x, z, TileType.INNER_CORNER);
                        ToggleAttributesInMask(x, z, TileAttributes.Z_MASK);
                    }
                } break;
                case TileType.INNER_CORNER: {
                    if(HasAttributes(x, z, TileAttributes.LEFT)) {
                        SetTile(x, z, TileType.WALL);
                    }
                } break;
                case TileType.FLOOR: {
                    SetAttributesOn(x, z, TileAttributes.DIRECTION_RIGHT);
                } break;
                default: {
                    SetTile(x, z, TileType.WALL);
                    OverwriteAttributes(x, z, TileAttributes.RIGHT);
                } break;
            }
        }


        // Bottom edge, the same rules turned onto the x axis. FORWARD walls of a room below open
        // into floor, corners with BACK continue the BACK wall, other corners flip their x-side
        // bits with X_MASK, and floor gains DIRECTION_BACK.
        z = minZ;
        x = minX + 1;
        for(; x < maxX - 1; ++x) {
            tile = GetTile(x, z);
            switch(tile) {
                case TileType.WALL: {
                    if(HasAttributes(x, z, TileAttributes.FORWARD)) {
                        SetTile(x, z, TileType.FLOOR);
                        SetAttributesOn(x, z, TileAttributes.DIRECTION_FORWARD);
                    } else if(HasAttributes(x, z, TileAttributes.LEFT)) {
                        SetTile(x, z, TileType.INNER_CORNER);
                        OverwriteAttributes(x, z, TileAttributes.RIGHT | TileAttributes.FORWARD | TileAttributes.DIRECTION_LEFT);
                    } else if(HasAttributes(x, z, TileAttributes.RIGHT)) {
                        SetTile(x, z, TileType.INNER_CORNER);
                        OverwriteAttributes(x, z, TileAttributes.LEFT | TileAttributes.FORWARD | TileAttributes.DIRECTION_RIGHT);
                    }
                } break;
                case TileType.CORNER: {
                    if(HasAttributes(x, z, TileAttributes.BACK)) {
                        SetTile(x, z, TileType.WALL);
                        OverwriteAttributes(x, z, TileAttributes.BACK);
                    } else {
                        SetTile(x, z, TileType.INNER_CORNER);
                        ToggleAttributesInMask(x, z, TileAttributes.X_MASK);
                    }
                } break;
                case TileType.INNER_CORNER: {
                    if(HasAttributes(x, z, TileAttributes.RIGHT)) {
                        SetTile(x, z, TileType.WALL);
                    }
                } break;
                case TileType.FLOOR: {
                    SetAttributesOn(x, z, TileAttributes.DIRECTION_BACK);
                } break;
                default: {
                    SetTile(x, z, TileType.WALL);
                    OverwriteAttributes(x, z, TileAttributes.BACK);
                } break;
            }
        }

        // Top edge, mirrored in z: BACK walls open into floor, corners with FORWARD continue the
        // FORWARD wall, and floor gains DIRECTION_FORWARD.
        z = maxZ - 1;
        x = minX + 1;
        for(; x < maxX - 1; ++x) {
            tile = GetTile(x, z);
            switch(tile) {
                case TileType.WALL: {
                    if(HasAttributes(x, z, TileAttributes.BACK)) {
                        SetTile(x, z, TileType.FLOOR);
                        SetAttributesOn(x, z, TileAttributes.DIRECTION_BACK);
                    } else if(HasAttributes(x, z, TileAttributes.LEFT)) {
                        SetTile(x, z, TileType.INNER_CORNER);
                        OverwriteAttributes(x, z, TileAttributes.RIGHT | TileAttributes.BACK | TileAttributes.DIRECTION_LEFT);
                    } else if(HasAttributes(x, z, TileAttributes.RIGHT)) {
                        SetTile(x, z, TileType.INNER_CORNER);
                        OverwriteAttributes(x, z, TileAttributes.LEFT | TileAttributes.BACK | TileAttributes.DIRECTION_RIGHT);
                    }
                } break;
                case TileType.CORNER: {
                    if(HasAttributes(x, z, TileAttributes.FORWARD)) {
                        SetTile(x, z, TileType.WALL);
                        OverwriteAttributes(x, z, TileAttributes.FORWARD);
                    } else {
                        SetTile(x, z, TileType.INNER_CORNER);
                        ToggleAttributesInMask(x, z, TileAttributes.X_MASK);
                    }
                } break;
                case TileType.INNER_CORNER: {
                    if(HasAttributes(x, z, TileAttributes.RIGHT)) {
                        SetTile(x, z, TileType.WALL);
                    }
                } break;
                case TileType.FLOOR: {
                    SetAttributesOn(x, z, TileAttributes.DIRECTION_FORWARD);
                } break;
                default: {
                    SetTile(x, z, TileType.WALL);
                    OverwriteAttributes(x, z, TileAttributes.FORWARD);
                } break;
            }
        }

        // The interior becomes plain floor with all flags cleared, which also wipes any SECRET or
        // DIRECTION bits left there by earlier rooms.
        for(x = minX + 1; x < maxX - 1; ++x) {
            for(z = minZ + 1; z < maxZ - 1; ++z) {
                SetTile(x, z, TileType.FLOOR);
                OverwriteAttributes(x, z, TileAttributes.NONE);
            }
        }
    }

    /// <summary>
    /// Cuts the half-open rect out of the map and walls off what surrounds it. The rect is grown by
    /// one cell per side, so the ring just outside becomes the new boundary while only the original
    /// cells are emptied. For RemoveRect(2, 2, 4, 4) the ring corners are (1, 1), (1, 4), (4, 1)
    /// and (4, 4), the ring edges are row 1, row 4, column 1 and column 4 over cells 2 to 3, and
    /// cells 2 to 3 on both axes become empty.
    /// </summary>
    public void RemoveRect(int minX, int minZ, int maxX, int maxZ) {
        minX -= 1;
        minZ -= 1;
        maxX += 1;
        maxZ += 1;
        // A ring corner that was floor now sits at the inner angle of the remaining space, so it
        // becomes an inner corner; each check first keeps the cell inside the grid.
        if(minX >= 0 && minZ >= 0 && GetTile(minX, minZ) == TileType.FLOOR) {
            SetTile(minX, minZ, TileType.INNER_CORNER);
            OverwriteAttributes(minX, minZ, TileAttributes.LEFT_BACK);
        }
        if(minX >= 0 && maxZ < tilesZ && GetTile(minX, maxZ - 1) == TileType.FLOOR) {
            SetTile(minX, maxZ - 1, TileType.INNER_CORNER);
            OverwriteAttributes(minX, maxZ - 1, TileAttributes.LEFT_FORWARD);
        }
        if(maxX < tilesX && minZ >= 0 && GetTile(maxX - 1, minZ) == TileType.FLOOR) {
            SetTile(maxX - 1, minZ, TileType.INNER_CORNER);
            OverwriteAttributes(maxX - 1, minZ, TileAttributes.RIGHT_BACK);
        }
        if(maxX < tilesX && maxZ < tilesZ && GetTile(maxX - 1, maxZ - 1) == TileType.FLOOR) {
            SetTile(maxX - 1, maxZ - 1, TileType.INNER_CORNER);
            OverwriteAttributes(maxX - 1, maxZ - 1, TileAttributes.RIGHT_FORWARD);
        }

        // Bottom ring row. A wall there is cut by the removal and becomes a FORWARD-facing corner:
        // LEFT_FORWARD if it had LEFT, RIGHT_FORWARD otherwise. Any other non-empty tile becomes a
        // FORWARD wall, and empty cells stay empty so no wall appears where nothing was.
        int x = minX + 1;
        int z = minZ;
        if(minZ > 0) {
            for(; x < maxX - 1; ++x) {
                // Columns below zero are skipped, and since x only increases, the first column at
                // or past tilesX ends the loop.
                if(x < 0) {
                    continue;
                } else if(x >= tilesX) {
                    break;
                }
                TileType tile = GetTile(x, z);
                if(tile == TileType.WALL) {
                    SetTile(x, z, TileType.CORNER);
                    if(HasAttributes(x, z, TileAttributes.LEFT)) {
                        OverwriteAttributes(x, z, TileAttributes.LEFT_FORWARD);
                    } else {
                        OverwriteAttributes(x, z, TileAttributes.RIGHT_FORWARD);
                    }
                } else if (tile != TileType.EMPTY) {
                    SetTile(x, z, TileType.WALL);
                    OverwriteAttributes(x, z, TileAttributes.FORWARD);
                }
            }
        }

        // Top ring row, mirrored: walls become LEFT_BACK or RIGHT_BACK corners, and other
        // non-empty tiles become BACK walls.
        if(maxZ < tilesZ) {
            z = maxZ - 1;
            
            for(x = minX + 1; x < maxX - 1; ++x) {
                if(x < 0) {
                    continue;
                } else if(x >= tilesX) {
                    break;
                }
                TileType tile = GetTile(x, z);
                if(tile == TileType.WALL) {
                    SetTile(x, z, TileType.CORNER);
                    if(HasAttributes(x, z, TileAttributes.LEFT)) {
                        OverwriteAttributes(x, z, TileAttributes.LEFT_BACK);
                    } else {
                        OverwriteAttributes(x, z, TileAttributes.RIGHT_BACK);
                    }
                } else if(tile != TileType.EMPTY) {
                    SetTile(x, z, TileType.WALL);
                    OverwriteAttributes(x, z, TileAttributes.BACK);
                }
            }
        }

        // Left ring column: walls become RIGHT_FORWARD or RIGHT_BACK corners depending on whether
        // they had FORWARD, and other non-empty tiles become RIGHT walls.
        if(minX > 0) {
            x = minX;

            for(z = minZ + 1; z < maxZ - 1; ++z) {
                if(z < 0) {
                    continue;
                } else if(z >= tilesZ) {
                    break;
                }
                TileType tile = GetTile(x, z);
                if(tile == TileType.WALL) {
                    SetTile(x, z, TileType.CORNER);
                    if(HasAttributes(x, z, TileAttributes.FORWARD)) {
                        OverwriteAttributes(x, z, TileAttributes.RIGHT_FORWARD);
                    } else {
                        OverwriteAttributes(x, z, TileAttributes.RIGHT_BACK);
                    }
                } else if(tile != TileType.EMPTY) {
                    SetTile(x, z, TileType.WALL);
                    OverwriteAttributes(x, z, TileAttributes.RIGHT);
                }
            }
        }

        // Right ring column, mirrored with LEFT as the side.
        if(maxX < tilesX) {
            x = maxX - 1;

            for(z = minZ + 1; z < maxZ - 1; ++z) {
                if(z < 0) {
                    continue;
                } else if(z >= tilesZ) {
                    break;
                }
                TileType tile = GetTile(x, z);
                if(tile == TileType.WALL) {
                    SetTile(x, z, TileType.CORNER);
                    if(HasAttributes(x, z, TileAttributes.FORWARD)) {
                        OverwriteAttributes(x, z, TileAttributes.LEFT_FORWARD);
                    } else {
                        OverwriteAttributes(x, z, TileAttributes.LEFT_BACK);
                    }
                } else if(tile != TileType.EMPTY) {
                    SetTile(x, z, TileType.WALL);
                    OverwriteAttributes(x, z, TileAttributes.LEFT);
                }
            }
        }


        // The original rect cells, clipped to the grid, become empty with no flags.
        for(x = minX + 1; x < maxX - 1; ++x) {
            if(x < 0) {
                continue;
            } else if(x >= tilesX) {
                break;
            }
            for(z = minZ + 1; z < maxZ - 1; ++z) {
                if(z < 0) {
                    continue;
                } else if(z >= tilesZ) {
                    break;
                }
                SetTile(x, z, TileType.EMPTY);
                OverwriteAttributes(x, z, TileAttributes.NONE);
            }
        }
    }

    /// <summary>
    /// Shifts tile types and attributes by amountX and amountZ toward higher indices within the
    /// current size. Cell (x, z) takes the old value of (x - amountX, z - amountZ). The first
    /// amountX columns and amountZ rows get default values, and old content past the far edges is
    /// lost, which is why EnsureSizeForRect grows the grid before calling this.
    /// </summary>
    public void PushObjects(int amountX, int amountZ) {
        TileType[] newTileType = new TileType[tilesX * tilesZ];
        TileAttributes[] newAttributes = new TileAttributes[tilesX * tilesZ];
        for(int x = amountX; x < tilesX; ++x) {
            for(int z = amountZ; z < tilesZ; ++z) {
                int xz = x + (z * tilesX);
                newTileType[xz] = GetTile(x - amountX, z - amountZ);
                newAttributes[xz] = GetAttributes(x - amountX, z - amountZ);
            }
        }
        tileType = newTileType;
        tileAttributes = newAttributes;
    }

    /// <summary>
    /// Rebuilds all scene objects in a fixed order: DestroyGeneratedData, sizing, tile objects,
    /// then colliders. GenerateTileObjects must run before GenerateColliders because the secret
    /// trigger reads secretContainer, which GenerateTileObjects creates when it is missing.
    /// </summary>
    public void GenerateTileData(GeneratedTileData generatedData) {
        generatedData.DestroyGeneratedData();

        SetProperties(generatedData);
        GenerateTileObjects(generatedData);

        GenerateColliders(generatedData);
    }

    /// <summary>
    /// Copies the grid size and allocates one tile object slot per cell.
    /// </summary>
    public void SetProperties(GeneratedTileData generatedData) {
        generatedData.tilesX = tilesX;
        generatedData.tilesZ = tilesZ;
        generatedData.tileObjects = new GameObject[tilesX * tilesZ];
    }

    /// <summary>
    /// Builds physics for the grid: a floor box and a ceiling box over the whole grid, box
    /// colliders along straight wall runs between corner-type tiles, and at most one trigger for a
    /// secret wall. hasCollider is reset first, then marks every cell a run starts from or passes
    /// through.
    /// </summary>
    public void GenerateColliders(GeneratedTileData generatedData){
        hasCollider = new bool[tilesX * tilesZ];

        BoxCollider floor = new GameObject("Floor").AddComponent<BoxCollider>();
        BoxCollider ceiling = new GameObject("Ceiling").AddComponent<BoxCollider>();
        if(generatedData.colliderContainer == null) {
            generatedData.colliderContainer = new GameObject("Colliders").transform;
        }
        floor.transform.parent = generatedData.colliderContainer;
        ceiling.transform.parent = generatedData.colliderContainer;
        // Collider.material takes a physics material, so the tile set's floorMaterial sets the
        // physics surface of both boxes.
        floor.material = tileSet.floorMaterial;
        ceiling.material = tileSet.floorMaterial;

        // Both boxes are 2 units tall and span the grid. The floor is centred 1 unit below the
        // grid centre so its top is at y = 0, and the ceiling is centred at 2.75 so it spans 1.75
        // to 3.75.
        Vector3 floorSize = new Vector3(TILE_SIZE * tilesX, 2, TILE_SIZE * tilesZ);
        Vector3 gridCenter = GetGridCenter();

        floor.size = floorSize;
        floor.transform.position = gridCenter - (Vector3.up * 1f);

        ceiling.size = floorSize;
        ceiling.transform.position = (gridCenter + (Vector3.up * 2.75f));

        // Runs start only from corner-type cells not yet covered, and each looks only toward +z
        // and +x. The loops stop one short of the last column and row, so a corner there never
        // starts a run.
        for(int x = 0; x < tilesX - 1; ++x) {
            for(int z = 0; z < tilesZ - 1; ++z) {
                
                if(!HasCollider(x, z) && IsInnerCornerOrCorner(GetTile(x, z))) {
                    int runEndZ = -1;
                    TileType checkTile = GetTile(x, z + 1);
                    
                    // A z run is tried only if the next cell up is neither a corner type nor a
                    // BACK or FORWARD wall, since such a wall lies across the run rather than
                    // along it.
                    if(!IsInnerCornerOrCorner(checkTile) && !(checkTile == TileType.WALL && (HasAttributes(x, z + 1, TileAttributes.BACK) || HasAttributes(x, z + 1, TileAttributes.FORWARD)))) {
                        // Walks up the column, marking wall cells as covered. Empty or floor ends
                        // the walk with no collider, and a corner-type cell becomes runEndZ. A
                        // walk that reaches row tilesZ - 1 without either also produces no
                        // collider.
                        for(int lZ = z + 1; lZ < tilesZ - 1; ++lZ) {
                            checkTile = GetTile(x, lZ);
                            if(checkTile == TileType.EMPTY || checkTile == TileType.FLOOR) {
                                break;
                            }
                            if(IsInnerCornerOrCorner(checkTile)) {
                                runEndZ = lZ;
                                break;
                            }
                            SetHasCollider(x, lZ, true);
                        }
                    }
                    
                    // The x run mirrors the z run and is skipped when the next cell is a corner
                    // type or a LEFT or RIGHT wall.
                    int runEndX = -1;
                    checkTile = GetTile(x + 1, z);
                    
                    if(!IsInnerCornerOrCorner(checkTile) && !(checkTile == TileType.WALL && (HasAttributes(x + 1, z, TileAttributes.RIGHT) || HasAttributes(x + 1, z, TileAttributes.LEFT)))) {
                        for(int lX = x + 1; lX < tilesX - 1; ++lX) {
                            checkTile = GetTile(lX, z);
                            if(checkTile == TileType.EMPTY || checkTile == TileType.FLOOR) {
                                break;
                            }
                            if(IsInnerCornerOrCorner(checkTile)) {
                                runEndX = lX;
                                break;
                            }
                            SetHasCollider(lX, z, true);
                        }
                    }
                    
                    // sideOffset chooses which side of the tile centre the box sits on: +1 for
                    // LEFT_FORWARD or RIGHT_BACK corners and for LEFT_BACK or RIGHT_FORWARD inner
                    // and diagonal corners, -1 for everything else.
                    int sideOffset = -1;
                    TileType currentTile = GetTile(x, z);
                    if(currentTile == TileType.CORNER) { 
                        if(HasAttributes(x, z, TileAttributes.LEFT_FORWARD) || HasAttributes(x, z, TileAttributes.RIGHT_BACK)) {
                            sideOffset = 1;
                        }
                    } else if(currentTile == TileType.INNER_CORNER || currentTile == TileType.DIAGONAL_INNER_CORNER) { 
                        if(HasAttributes(x, z, TileAttributes.LEFT_BACK) || HasAttributes(x, z, TileAttributes.RIGHT_FORWARD)) {
                            sideOffset = 1;
                        }
                    }
                    if(runEndZ != -1) {
                        // Endpoints start at tile centres. An inner or diagonal start moves 2.5
                        // along the run to the tile edge, and an inner, diagonal or SECRET end
                        // moves back by 2.5. Example: a LEFT_BACK corner at (0, 0) ending at a
                        // plain corner at (0, 4) spans z 0 to 20. The box is 1 x 2.5 x 20, centred
                        // at z 10, shifted -2.3 in x and raised 1.25 so it spans y 0 to 2.5.
                        Vector3 currentPos = GetTilePosition(x, z);
                        Vector3 toPos = GetTilePosition(x, runEndZ);
                        
                        Vector3 runDirection = (toPos - currentPos).normalized;
                        if(currentTile == TileType.INNER_CORNER || currentTile == TileType.DIAGONAL_INNER_CORNER) {
                            currentPos += runDirection * OBJECT_SNAP;
                        }
                        if(GetTile(x, runEndZ) == TileType.INNER_CORNER || GetTile(x, runEndZ) == TileType.DIAGONAL_INNER_CORNER || HasAttributes(x, runEndZ, TileAttributes.SECRET)) {
                            toPos -= runDirection * OBJECT_SNAP;
                        }
                        
                        BoxCollider collider = DoCollider(x, z);
                    
                        Vector3 dir = toPos - currentPos;
                        collider.transform.position = currentPos + dir/2f;
                        // A diagonal inner corner puts the box on the opposite side of the
                        // sideOffset direction.
                        if(currentTile != TileType.DIAGONAL_INNER_CORNER) { 
                            collider.transform.position += Vector3.right * sideOffset * 2.3f;
                        } else { 
                            collider.transform.position -= Vector3.right * sideOffset * 2.3f;
                        } 
                        collider.transform.position += Vector3.up * 1.25f;
                        collider.size = new Vector3(1f, OBJECT_SNAP, dir.magnitude);

                        // Parenting after placement keeps the world position, since Unity's
                        // Transform.parent setter preserves world coordinates.
                        collider.transform.parent = generatedData.colliderContainer;
                    }

                    if(runEndX != -1) {
                        // The x run mirrors the z run: the box is long in x and shifted along z.
                        Vector3 currentPos = GetTilePosition(x, z);
                        Vector3 toPos = GetTilePosition(runEndX, z);
                        Vector3 runDirection = (toPos - currentPos).normalized;
                        
                        if(currentTile == TileType.INNER_CORNER || currentTile == TileType.DIAGONAL_INNER_CORNER) {
                            currentPos += runDirection * OBJECT_SNAP;
                        }
                        if(GetTile(runEndX, z) == TileType.INNER_CORNER || GetTile(runEndX, z) == TileType.DIAGONAL_INNER_CORNER || HasAttributes(runEndX, z, TileAttributes.SECRET)) {
                            toPos -= runDirection * OBJECT_SNAP;
                        }

                        BoxCollider collider = DoCollider(x, z);
                    
                        Vector3 dir = toPos - currentPos;
                        collider.transform.position = currentPos + dir/2f;
                        if(currentTile != TileType.DIAGONAL_INNER_CORNER) { 
                            collider.transform.position += Vector3.forward * sideOffset * 2.3f;
                        } else { 
                            collider.transform.position -= Vector3.forward * sideOffset * 2.3f;
                        }
                        collider.transform.position += Vector3.up * 1.25f;
                        collider.size = new Vector3(dir.magnitude, OBJECT_SNAP, 1f);
                        
                        collider.transform.parent = generatedData.colliderContainer;
                    }

                    // The start cell is marked last, so both directions are tried from it before
                    // it counts as covered.
                    SetHasCollider(x, z, true);

                }

            }
        }

        // Builds a trigger box along a secret wall between two tile centres: its length is the gap
        // plus one tile, its height 2 and its thickness 1, offset 2 units sideways by offsetMul.
        // From (10, 0, 20) to (30, 0, 20) gives between (20, 0, 0) and rgt = Cross((1, 0, 0), up)
        // = (0, 0, 1). The size is (25, 2, 1) and, for offsetMul 1, the centre is (20, 0, 18).
        Action<Vector3, Vector3, int> GenerateSecretWall = delegate(Vector3 fromPos, Vector3 toPos, int offsetMul) {
            BoxCollider secretCollider = new GameObject("SecretWallCollider").AddComponent<BoxCollider>();
            secretCollider.isTrigger = true;
            
            Vector3 between = toPos - fromPos;
            Vector3 size = between;
            size.y = 2f;
            Vector3 fwd = between.normalized;
            Vector3 rgt = Vector3.Cross(fwd, Vector3.up);
            size += fwd * TILE_SIZE;
            size += rgt;
            secretCollider.size = size;
            secretCollider.transform.parent = generatedData.colliderContainer;
            secretCollider.transform.position = fromPos + between / 2f - rgt * offsetMul * 2f;
            
            // Reads generatedData.secretContainer, so GenerateTileObjects must already have set
            // it.
            SecretTrigger trig = secretCollider.gameObject.AddComponent<SecretTrigger>();
            trig.secretContainer = generatedData.secretContainer.gameObject;
        };

        // Looks for an inner corner flagged SECRET. A BACK or FORWARD direction searches +x along
        // its row, LEFT or RIGHT searches +z along its column, for the next inner corner of any
        // kind. The return leaves GenerateColliders after the first trigger, so one call builds at
        // most one.
        for(int x = 0; x < tilesX; ++x) {
            for(int z = 0; z < tilesZ; ++z) {
                if(GetTile(x, z) == TileType.INNER_CORNER && HasAttributes(x, z, TileAttributes.SECRET)) {

                    if(HasAttributes(x, z, TileAttributes.DIRECTION_BACK) || HasAttributes(x, z, TileAttributes.DIRECTION_FORWARD)) {
                        for(int lX = x + 1; lX < tilesX; ++lX) {
                            if(GetTile(lX, z) == TileType.INNER_CORNER) {
                                // DIRECTION_BACK gives +1, which moves the box 2 toward -z because
                                // rgt is (0, 0, 1); DIRECTION_FORWARD moves it toward +z.
                                int offsetMul = HasAttributes(x, z, TileAttributes.DIRECTION_BACK) ? 1 : -1;
                                GenerateSecretWall(GetTilePosition(x, z), GetTilePosition(lX, z), offsetMul);
                                return;
                            }
                        }
                    } else if(HasAttributes(x, z, TileAttributes.DIRECTION_LEFT) || HasAttributes(x, z, TileAttributes.DIRECTION_RIGHT)) {
                        for(int lZ = z + 1; lZ < tilesZ; ++lZ) {
                            if(GetTile(x, lZ) == TileType.INNER_CORNER) {
                                // On a z run rgt is (-1, 0, 0), so DIRECTION_RIGHT gives +1 and
                                // moves the box 2 toward +x, and DIRECTION_LEFT moves it toward
                                // -x.
                                int offsetMul = HasAttributes(x, z, TileAttributes.DIRECTION_RIGHT) ? 1 : -1;
                                GenerateSecretWall(GetTilePosition(x, z), GetTilePosition(x, lZ), offsetMul);
                                return;
                            }
                        }
                    }

                }
            }
        }
    }

    
    /// <summary>
    /// Instantiates the tile set's wall collider prefab and names it after the cell. The prefab
    /// must carry a BoxCollider, because callers set the size and position of the returned
    /// component.
    /// </summary>
    public BoxCollider DoCollider(int x, int z) {
        GameObject colliderObject = GameObject.Instantiate(tileSet.wallColliderPrefab);
        colliderObject.name = "WallCollider" + x + "x" + z;
        return colliderObject.GetComponent<BoxCollider>();
    }
    
    /// <summary>
    /// Places visible tile objects. Each cell gets up to two prefabs: tilePrefab is shown normally,
    /// and secretPrefab is the geometry behind a secret. On a SECRET cell the tilePrefab is a plain
    /// wall or corner drawn in place of the real shape and goes into hideWhenSecretFound; an
    /// ordinary cell gets only tilePrefab.
    /// </summary>
    public void GenerateTileObjects(GeneratedTileData generatedData) {
        if(generatedData.tileObjectContainer == null) {
            generatedData.tileObjectContainer = new GameObject("TileObjects").transform;
        }
        if(generatedData.secretContainer == null) {
            generatedData.secretContainer = new GameObject("SecretObjects").transform;
        }
        // A new list on each run, so objects from an earlier generation are not kept in it.
        generatedData.hideWhenSecretFound = new System.Collections.Generic.List<GameObject>();

        for(int x = 0; x < tilesX; ++x) {
            for(int z = 0; z < tilesZ; ++z) {
                GameObject tilePrefab = null;
                GameObject secretPrefab = null;
                bool isSecret = HasAttributes(x, z, TileAttributes.SECRET);
                switch(GetTile(x, z)) {
                    // A secret floor shows the wall its DIRECTION flag recorded, the wall a room
                    // merge removed, and uses the floor as its secret prefab. With no DIRECTION
                    // flag nothing is shown normally.
                    case TileType.FLOOR: {
                        if(isSecret) {
                            secretPrefab = tileSet.floor;
                            if(HasAttributes(x, z, TileAttributes.DIRECTION_BACK)) {
                                tilePrefab = tileSet.wallBack;
                            } else if(HasAttributes(x, z, TileAttributes.DIRECTION_FORWARD)) {
                                tilePrefab = tileSet.wallForward;
                            } else if(HasAttributes(x, z, TileAttributes.DIRECTION_LEFT)) {
                                tilePrefab = tileSet.wallLeft;
                            } else if(HasAttributes(x, z, TileAttributes.DIRECTION_RIGHT)) {
                                tilePrefab = tileSet.wallRight;
                            }
                        } else {
                            tilePrefab = tileSet.floor;
                        }
                    } break;
                    // The LBRF or LFRB diagonal prefab follows the flags AddRoomRect kept. When
                    // secret, the plain corner of the matching side is shown and the diagonal
                    // becomes the secret prefab; a cell with neither flag pair gets nothing.
                    case TileType.DIAGONAL_INNER_CORNER: {
                        if(HasAttributes(x, z, TileAttributes.LEFT_BACK) || HasAttributes(x, z, TileAttributes.RIGHT_FORWARD)) {
                            if(isSecret) {
                                if(HasAttributes(x, z, TileAttributes.LEFT_BACK)) {
                                    tilePrefab = tileSet.cornerLeftBack;
                                } else {
                                    tilePrefab = tileSet.cornerRightForward;
                                }
                                secretPrefab = tileSet.diagonalInnerCornerLBRF;
                            } else {
                                tilePrefab = tileSet.diagonalInnerCornerLBRF;
                            }
                        } else if(HasAttributes(x, z, TileAttributes.LEFT_FORWARD) || HasAttributes(x, z, TileAttributes.RIGHT_BACK)) {
                            if(isSecret) {
                                if(HasAttributes(x, z, TileAttributes.LEFT_FORWARD)) {
                                    tilePrefab = tileSet.cornerLeftForward;
                                } else {
                                    tilePrefab = tileSet.cornerRightBack;
                                }
                                secretPrefab = tileSet.diagonalInnerCornerLFRB;
                            } else {
                                tilePrefab = tileSet.diagonalInnerCornerLFRB;
                            }
                        }
                    } break;
                    // Secret walls and corners get only a secret prefab, so no normal object is
                    // placed for them and nothing joins hideWhenSecretFound. Side checks run in a
                    // fixed order, so a cell with several side bits uses the first match.
                    case TileType.WALL: {
                        if(isSecret) {
                            if(HasAttributes(x, z, TileAttributes.LEFT)) {
                                secretPrefab = tileSet.wallLeft;
                            } else if(HasAttributes(x, z, TileAttributes.RIGHT)) {
                                secretPrefab = tileSet.wallRight;
                            } else if(HasAttributes(x, z, TileAttributes.FORWARD)) {
                                secretPrefab = tileSet.wallForward;
                            } else if(HasAttributes(x, z, TileAttributes.BACK)) {
                                secretPrefab = tileSet.wallBack;
                            }
                        } else if(HasAttributes(x, z, TileAttributes.LEFT)) {
                            tilePrefab = tileSet.wallLeft;
                        } else if(HasAttributes(x, z, TileAttributes.RIGHT)) {
                            tilePrefab = tileSet.wallRight;
                        } else if(HasAttributes(x, z, TileAttributes.FORWARD)) {
                            tilePrefab = tileSet.wallForward;
                        } else if(HasAttributes(x, z, TileAttributes.BACK)) {
                            tilePrefab = tileSet.wallBack;
                        }
                    } break;
                    case TileType.CORNER: {
                        if(isSecret) {
                            if(HasAttributes(x, z, TileAttributes.LEFT_BACK)) {
                                secretPrefab = tileSet.cornerLeftBack;
                            } else if(HasAttributes(x, z, TileAttributes.LEFT_FORWARD)) {
                                secretPrefab = tileSet.cornerLeftForward;
                            } else if(HasAttributes(x, z, TileAttributes.RIGHT_BACK)) {
                                secretPrefab = tileSet.cornerRightBack;
                            } else if(HasAttributes(x, z, TileAttributes.RIGHT_FORWARD)) {
                                secretPrefab = tileSet.cornerRightForward;
                            }
                        } else if(HasAttributes(x, z, TileAttributes.LEFT_BACK)) {
                            tilePrefab = tileSet.cornerLeftBack;
                        } else if(HasAttributes(x, z, TileAttributes.LEFT_FORWARD)) {
                            tilePrefab = tileSet.cornerLeftForward;
                        } else if(HasAttributes(x, z, TileAttributes.RIGHT_BACK)) {
                            tilePrefab = tileSet.cornerRightBack;
                        } else if(HasAttributes(x, z, TileAttributes.RIGHT_FORWARD)) {
                            tilePrefab = tileSet.cornerRightForward;
                        }
                    } break;
                    // A secret inner corner shows a straight wall chosen by its DIRECTION flag,
                    // the wall that stood there before the rooms joined, and uses the inner corner
                    // as its secret prefab.
                    case TileType.INNER_CORNER: {
                        if(isSecret) {
                            if(HasAttributes(x, z, TileAttributes.LEFT_BACK)) {
                                secretPrefab = tileSet.innerCornerLeftBack;
                            } else if(HasAttributes(x, z, TileAttributes.LEFT_FORWARD)) {
                                secretPrefab = tileSet.innerCornerLeftForward;
                            } else if(HasAttributes(x, z, TileAttributes.RIGHT_BACK)) {
                                secretPrefab = tileSet.innerCornerRightBack;
                            } else if(HasAttributes(x, z, TileAttributes.RIGHT_FORWARD)) {
                                secretPrefab = tileSet.innerCornerRightForward;
                            }

                            if(HasAttributes(x, z, TileAttributes.DIRECTION_FORWARD)) {
                                tilePrefab = tileSet.wallForward;
                            } else if(HasAttributes(x, z, TileAttributes.DIRECTION_RIGHT)) {
                                tilePrefab = tileSet.wallRight;
                            } else if(HasAttributes(x, z, TileAttributes.DIRECTION_LEFT)) {
                                tilePrefab = tileSet.wallLeft;
                            } else if(HasAttributes(x, z, TileAttributes.DIRECTION_BACK)) {
                                tilePrefab = tileSet.wallBack;
                            }
                        } else if(HasAttributes(x, z, TileAttributes.LEFT_BACK)) {
                            tilePrefab = tileSet.innerCornerLeftBack;
                        } else if(HasAttributes(x, z, TileAttributes.LEFT_FORWARD)) {
                            tilePrefab = tileSet.innerCornerLeftForward;
                        } else if(HasAttributes(x, z, TileAttributes.RIGHT_BACK)) {
                            tilePrefab = tileSet.innerCornerRightBack;
                        } else if(HasAttributes(x, z, TileAttributes.RIGHT_FORWARD)) {
                            tilePrefab = tileSet.innerCornerRightForward;
                        }
                    } break;
                }

                // Normal tiles are static and placed at the cell centre with the prefab's
                // rotation. When the cell also has secret geometry, the normal object goes on the
                // list to hide once the secret is found.
                if(tilePrefab != null) {
                    GameObject tile = GameObject.Instantiate(tilePrefab);
                    tile.isStatic = true;
                    tile.transform.position = new Vector3(x * TILE_SIZE, 0, z * TILE_SIZE);
                    tile.transform.rotation = tilePrefab.transform.rotation;
                    
                    generatedData.SetTileObject(x, z, tile);
                    if(secretPrefab != null) {
                        generatedData.hideWhenSecretFound.Add(tile);
                    }
                }

                // The secret object goes at the same spot but is left non-static and is stored
                // through SetSecretTileObject, apart from the normal tile objects.
                if(secretPrefab != null) {
                    GameObject tile = GameObject.Instantiate(secretPrefab);
                    tile.isStatic = false;
                    tile.transform.position = new Vector3(x * TILE_SIZE, 0, z * TILE_SIZE);
                    tile.transform.rotation = secretPrefab.transform.rotation;

                    generatedData.SetSecretTileObject(x, z, tile);
                }

            }
        }
    }

}
