/*
 * Describes one board action as a value: its kind plus the selected and target grids, built either
 * directly or from a DarkChessAction whose name picks the kind.
 */
namespace DarkChessStruct
{
    [System.Serializable]
    public struct DarkChessActionStruct
    {
        public DarkChessActionStruct(ActionType type, DarkChessGridStruct select, DarkChessGridStruct target)
        {
            this.type = type;
            selectedGrid = select;
            targetGrid = target;
        }
        /// <summary>
        /// Names other than Flip, Move and Attack give ActionType.None; both grids are rebuilt as
        /// structs through the DarkChessGrid constructor.
        /// </summary>
        public DarkChessActionStruct(DarkChessAction action)
        {
            switch (action.name)
            {
                case "Flip":
                    type = ActionType.Flip;
                    break;
                case "Move":
                    type = ActionType.Move;
                    break;
                case "Attack":
                    type = ActionType.Attack;
                    break;
                default:
                    type = ActionType.None;
                    break;
            }
            selectedGrid = new DarkChessGridStruct(action.selectedGrid);
            targetGrid = new DarkChessGridStruct(action.targetGrid);
        }
        public enum ActionType {
            Flip,
            Move,
            Attack,
            None,
        }

        /// <summary>
        /// Null pairs ActionType.None with two separate grid structs for ID 0.
        /// </summary>
        public static DarkChessActionStruct Null = new DarkChessActionStruct(ActionType.None, new DarkChessGridStruct(0), new DarkChessGridStruct(0));

        public ActionType type
        {
            get;
            private set;
        }
        public DarkChessGridStruct selectedGrid
        {
            get;
            private set;
        }
        public DarkChessGridStruct targetGrid
        {
            get;
            private set;
        }

        /// <summary>
        /// Prints the kind followed by both grid positions; AIPlayer4 writes this text to its debug
        /// label.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}: {1} to {2}", type, selectedGrid.pos, targetGrid.pos);
        }
    }
}
