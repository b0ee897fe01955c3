/*
 * Turns a click on a board grid into the local player's move. The click either finishes a flip,
 * move or attack from the current selection, spending one action and ending the turn, or becomes
 * the new selection with its halo and route preview.
 */
using UnityEngine;

public class ClientPlayer : DarkChessPlayer {
      [SerializeField]
      DarkChessGrid selectedGrid;//選擇中的
      public DarkChessGrid SelectedGrid {
            get { return selectedGrid; }
      }
      public override void PlayerActions(GameObject gridGO) {
            //actions
            DarkChessGridBehaviour gridBehaviour = gridGO.GetComponent<DarkChessGridBehaviour>();
            if (gridBehaviour != null && ActionRemainCostable(1)) {
                  // Flip, move and attack are tried in that order, and evaluation stops at the
                  // first one that reports success. If none succeeds, the clicked grid is selected
                  // instead.
                  if (
                    SelectedGrid != null && flip.Invoke2(SelectedGrid, gridBehaviour.darkChessGrid) ||
                    move.Invoke2(SelectedGrid, gridBehaviour.darkChessGrid) ||
                    attack.Invoke2(judgement, SelectedGrid, gridBehaviour.darkChessGrid)
                    ) {
                        ActionRemainCost(1);
                        ClearSelect();
                        judgement.EndTurn(this, gridGO);
                  } else {
                        ClearSelect();
                        Select(gridBehaviour.darkChessGrid);
                  }
            }

      }
      public void Select(DarkChessGrid grid) {
            //選擇
            if (grid.isBack ||
               (grid.isFront && grid.chessType.color == pColor)) {
                  selectedGrid = grid;
                  judgement.ShowSelectHalo(grid.gridBehaviour.transform);
                  judgement.PresearchRoute(grid);
                  judgement.ShowPreview(grid);
            }
      }

      public void ClearSelect() {
            selectedGrid = null;
            judgement.UnshowSelectHalo();
            judgement.UnshowPreview();
      }

}
