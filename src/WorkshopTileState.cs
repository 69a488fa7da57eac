/*
 * Saved state of one workshop tile at an isometric position, holding the id of the machine on it
 * and its own scene-object id prefix.
 */
using System;
using UnityEngine;

[System.Serializable]
public class WorkshopTileState : SceneObjectState
{
    public const string SCENEOBJECTID_PREFIX = "WorkshopTile_";

    public string machineId;

    public WorkshopTileState(Vector2 _curIsoPos) : base(string.Empty)
    {
        curIsoPos = _curIsoPos;
    }

    public override string SceneObjectIdPrefix()
    {
        return SCENEOBJECTID_PREFIX;
    }

}
