using UnityEngine;

/// <summary>
/// Progress bar drawn in the scene over a machine (the repair progress, see MachineController).
/// The fill sprite is stretched along x by the value, from 0 (empty) to 1 (full).
/// </summary>
public class SceneProgressbar : ChildSceneItem
{
    // Спрайт заполнения полосы, его pivot слева
    public Transform fill;

    public float Value
    {
        set
        {
            Vector3 scale = fill.localScale;
            scale.x = value;
            fill.localScale = scale;
        }
    }

    protected override bool IsSprite()
    {
        return true;
    }
}
