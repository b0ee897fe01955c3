/*
 * Base player component that holds a color, a judgement reference, the flip, move and attack
 * action objects, and a per-turn action budget that subclasses spend in PlayerActions.
 * ActionRemainInit and GoChess both refill the budget to _actionRemainMax.
 */
using UnityEngine;

public class DarkChessPlayer : MonoBehaviour {

    [SerializeField]
    protected DarkChessColor pColor = DarkChessColor.Neutral;

    [SerializeField]
    protected DarkChessJudgement judgement;

    [SerializeField]
    protected int _actionRemain;
    public int actionRemain { get { return _actionRemain; } }
    [SerializeField]
    protected int _actionRemainMax = 1;

    [SerializeField]
    protected FlipAction flip = new FlipAction();
    [SerializeField]
    protected MoveAction move = new MoveAction();
    [SerializeField]
    protected AttackAction attack = new AttackAction("Attack");


    public virtual void Init() {
        pColor = DarkChessColor.Neutral;
    }
    public virtual void SetColor(DarkChessColor color) {
        pColor = color;
    }
    public DarkChessColor GetColor() {
        return pColor;
    }
    public void ActionRemainInit() {
        _actionRemain = _actionRemainMax;
    }
    public bool ActionRemainCostable(int i) {
        return _actionRemain >= i;
    }

    /// <summary>
    /// Deducts only when enough actions remain. Otherwise it returns false and leaves the count
    /// unchanged; for example, 0 remaining with a cost of 1 returns false.
    /// </summary>
    public bool ActionRemainCost(int i) {
        bool isComplete = false;
        if (_actionRemain >= i) {
            _actionRemain -= i;
            isComplete = true;
        }
        return isComplete;
    }

    public virtual void PlayerActions(GameObject gridGO) { }

    /// <summary>
    /// Refills the budget the same way ActionRemainInit does, so subclasses that override it start
    /// a turn with the full budget.
    /// </summary>
    public virtual void GoChess() {
        _actionRemain = _actionRemainMax;
    }

}
