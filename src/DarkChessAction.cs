/*
 * Models the three board actions (flip, move and attack), each tied to a selected grid and a
 * target grid. Invoke2 is the checked path: a subclass validates the grids, raises the serialized
 * UnityEvent through the base Invoke2, then changes the grid behaviours and returns whether it
 * acted. Do applies the effect to the grids directly, and Invoke(judgement) only forwards the
 * stored grids to the event. ToString formats the name with both grids' pos values.
 */
using UnityEngine;
using UnityEngine.Events;
using System;

/// <summary>
/// Listener signature: the action that raises the event, then the selected grid, then the target
/// grid.
/// </summary>
[Serializable]
public class DarkChessGridActionEvent : UnityEvent<DarkChessAction, DarkChessGrid, DarkChessGrid> {}

[Serializable]
public class DarkChessAction : ChessAction {

    [SerializeField]
    protected DarkChessGridActionEvent darkChessGridEvent;
    
    public DarkChessAction(string name) : base(name){
    }

    public DarkChessAction(string name, DarkChessGrid selectedGrid, DarkChessGrid targetGrid) : base(name){
        this.selectedGrid = selectedGrid;
        this.targetGrid = targetGrid;
    }

	/// <summary>
	/// Copies the name and both grids only. This constructor leaves darkChessGridEvent unassigned,
	/// so the new action raises no event unless one is set.
	/// </summary>
	public DarkChessAction(DarkChessAction action) : base(action.name)
	{
		this.selectedGrid = action.selectedGrid;
		this.targetGrid = action.targetGrid;
	}

    [SerializeField]
    public DarkChessGrid selectedGrid {
        get;
        protected set;
    }

    [SerializeField]
    public DarkChessGrid targetGrid {
        get;
        protected set;
    }

    /// <summary>
    /// Do performs an action's effect straight on the grids, without the checks or the event that
    /// Invoke2 applies.
    /// </summary>
    public virtual void Do() {
        Debug.Log("DarkChessAction");
    }
    
    public virtual void Invoke(DarkChessJudgement judgement) {
        Invoke(judgement, selectedGrid, targetGrid);
    }

    /// <summary>
    /// Raises the event with the passed grids if one is assigned. The judgement argument is not
    /// read here.
    /// </summary>
    public virtual void Invoke(DarkChessJudgement judgement, DarkChessGrid selectedGrid, DarkChessGrid targetGrid) {
        if(darkChessGridEvent == null)
            return;

        darkChessGridEvent.Invoke(this, selectedGrid, targetGrid);
    }

    /// <summary>
    /// Returns false only when no event is assigned. Subclasses call this after their checks and do
    /// not look at the result.
    /// </summary>
    public virtual bool Invoke2(DarkChessGrid selectedGrid, DarkChessGrid targetGrid) {
        if(darkChessGridEvent == null)
            return false;
        
        darkChessGridEvent.Invoke(this, selectedGrid, targetGrid);
        return true;
    }

    public override string ToString()
    {
        return string.Format("{0}: {1} to {2}", name, selectedGrid.pos, targetGrid.pos);
    }
}

[Serializable]
public class FlipAction : DarkChessAction {

	public FlipAction() : base("Flip"){
    }

    public FlipAction(DarkChessGrid selectedGrid, DarkChessGrid targetGrid) : base("Flip", selectedGrid, targetGrid){
    }

	public FlipAction(DarkChessAction action) : base(action)
	{
		
	}

    public override void Do() {
        selectedGrid.Flip();
    }
    
    public override void Invoke(DarkChessJudgement judgement) {
        Invoke(judgement, selectedGrid, targetGrid);
    }

    /// <summary>
    /// Flips only when the target grid's behaviour currently holds the selected grid and that grid
    /// is face down. Listeners are raised after the flip, and true is returned even if no event is
    /// assigned.
    /// </summary>
    public override bool Invoke2(DarkChessGrid selectedGrid, DarkChessGrid targetGrid) {
        // check instance is null
        if(selectedGrid == null)
            return false;

        DarkChessGridBehaviour targetGridBehaviour = null;
		if((targetGridBehaviour = targetGrid.gridBehaviour) != null && selectedGrid == targetGridBehaviour.darkChessGrid && selectedGrid.isBack) {
            targetGridBehaviour.Flip();
            base.Invoke2(selectedGrid, targetGrid);

            return true;
        }
        return false;
    }
}

[Serializable]
public class MoveAction : DarkChessAction {

	public MoveAction() : base("Move"){
    }

    public MoveAction(DarkChessGrid selectedGrid, DarkChessGrid targetGrid) : base("Move", selectedGrid, targetGrid){
    }

	public MoveAction(DarkChessAction action) : base(action)
	{
		
	}

    public override void Do() {
        selectedGrid.gridBehaviour.MoveTo(targetGrid.gridBehaviour);
    }
    
    public override void Invoke(DarkChessJudgement judgement) {
        Invoke(judgement, selectedGrid, targetGrid);
    }

    /*
        check and invoke the event, also moveTo target.
    */
    public override bool Invoke2(DarkChessGrid selectedGrid, DarkChessGrid targetGrid) {
        // check instance is null
        if(selectedGrid == null)
            return false;

        DarkChessGridBehaviour targetGridBehaviour = null;
		// Requires a face-up piece and a passing DarkChessGameManager.CanMoveTo. The event is
		// raised before MoveTo is called, so listeners run before the move happens.
		if( (targetGridBehaviour = targetGrid.gridBehaviour) != null && selectedGrid.isFront && DarkChessGameManager.CanMoveTo(selectedGrid, targetGrid)) {
            base.Invoke2(selectedGrid, targetGrid);
            selectedGrid.gridBehaviour.MoveTo(targetGridBehaviour);

            return true;
        }
        return false;
    }
}

[Serializable]
public class AttackAction : DarkChessAction {

    public AttackAction(string name = "Attack") : base("Attack"){
    }

    public AttackAction(DarkChessGrid selectedGrid, DarkChessGrid targetGrid) : base("Attack", selectedGrid, targetGrid){
    }

	public AttackAction(DarkChessAction action) : base(action)
	{
	}

    public override void Do() {    
        selectedGrid.Attack(targetGrid);
    }
    
    public override void Invoke(DarkChessJudgement judgement) {
        Invoke(judgement, selectedGrid, targetGrid);
    }

    public override bool Invoke2(DarkChessGrid selectedGrid, DarkChessGrid targetGrid) {
        // check instance is null
        if(selectedGrid == null)
            return false;

        DarkChessGridBehaviour targetGridBehaviour = null;
		// Both pieces must be face up, and no canAttack rule is checked here. The GameObject
		// returned by Attack is deactivated after listeners are raised.
		if((targetGridBehaviour = targetGrid.gridBehaviour) != null && selectedGrid.isFront && targetGridBehaviour.isFront) {
            base.Invoke2(selectedGrid, targetGrid);
            
            GameObject obj = selectedGrid.gridBehaviour.Attack(targetGridBehaviour);
            obj.SetActive(false);

            return true;
        }
        return false;
    }

	public bool Invoke2(DarkChessJudgement judgement, DarkChessGrid selectedGrid, DarkChessGrid targetGrid) {
		// check instance is null
		if(selectedGrid == null)
			return false;

		DarkChessGridBehaviour targetGridBehaviour = null;
		// Same as the overload above, but it also requires the target's behaviour to be listed in
		// judgement.routes under "Attack".
		if((targetGridBehaviour = targetGrid.gridBehaviour) != null && selectedGrid.isFront && targetGridBehaviour.isFront && judgement.routes["Attack"].Contains(targetGridBehaviour)) {
			base.Invoke2(selectedGrid, targetGrid);
			
			GameObject obj = selectedGrid.gridBehaviour.Attack(targetGridBehaviour);
			obj.SetActive(false);
			
			return true;
		}
		return false;
	}
}
