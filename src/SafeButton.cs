/*
 * Touch button that passes num to ItemBar.SAFE.MoveIntoInventar when a touch begins, unless
 * InputGame.I.unsafeLocked is set.
 */
using UnityEngine;

public class SafeButton : TouchLogic {
    public bool disableTouches;
    /// <summary>
    /// Passed unchanged to MoveIntoInventar on each accepted touch; defaults to 1.
    /// </summary>
    public int num = 1;
    public override void Update()
    {
        if(!disableTouches)
            base.Update();
    }

    public override void OnTouchBegan()
    {
        if(!InputGame.I.unsafeLocked)
            ItemBar.SAFE.MoveIntoInventar(num);
    }
}
