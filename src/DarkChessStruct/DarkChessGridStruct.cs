/*
 * Stores one grid as a value: its ID, the position derived from that ID, the piece type and a
 * state that mirrors DarkChessGrid.GridState. The constructors and setters turn scene grids and
 * types into these struct forms through DarkChessTypeStructFactory and CastState.
 */
namespace DarkChessStruct
{
    public struct DarkChessGridStruct
    {
        public int gridID;
        public GridPos pos;
        private GridState state;
        /// <summary>
        /// Position comes from the ID on a board 8 wide: x = id % 8, y = id / 8, so ID 13 is (5,
        /// 1).
        /// </summary>
        public DarkChessGridStruct(int id)
        {
            gridID = id;
            pos = new GridPos(gridID % 8, gridID / 8);
            chessType = DarkChessTypeStruct.Null;
            state = GridState.Empty;
        }
        public DarkChessGridStruct(DarkChessGridBehaviour gridBehaviour)
        {
            gridID = gridBehaviour.darkChessGrid.gridID;
            pos = new GridPos(gridID % 8, gridID / 8);
            chessType = DarkChessTypeStructFactory.GetChessType(gridBehaviour.darkChessGrid.chessType.name);
            state = CastState(gridBehaviour.darkChessGrid.State);
        }
        public DarkChessGridStruct(DarkChessGrid grid)
        {
            gridID = grid.gridID;
            pos = new GridPos(gridID % 8, gridID / 8);
            chessType = DarkChessTypeStructFactory.GetChessType(grid.chessType.name);
            state = CastState(grid.State);
        }
        public DarkChessTypeStruct chessType{ get;private set; }
        public GridState State
        {
            get
            {
                return state;
            }
        }
        /// <summary>
        /// A Lock grid counts as none of front, back or empty.
        /// </summary>
        public bool isFront
        {
            get
            {
                return state == GridState.Front;
            }
        }
        public bool isBack
        {
            get
            {
                return state == GridState.Back;
            }
        }
        public bool isEmpty
        {
            get
            {
                return state == GridState.Empty;
            }
        }
        public void SetChessType(DarkChessTypeStruct chessType)
        {
            this.chessType = chessType;
        }
        /// <summary>
        /// A null type is looked up as "Null", which matches no factory case and so returns the
        /// None entry.
        /// </summary>
        public void SetChessType(DarkChessType chessType)
        {
            if (chessType == null)
            {
                this.chessType = DarkChessTypeStructFactory.GetChessType("Null");
            }
            else
            {
                this.chessType = DarkChessTypeStructFactory.GetChessType(chessType.name);
            }
        }
        public enum GridState
        {
            Empty,
            Front,
            Back,
            Lock,
        }
        public void SetState(GridState state)
        {
            this.state = state;
        }
        public void SetState(DarkChessGrid.GridState state)
        {
            this.state = CastState(state);
        }

        /// <summary>
        /// Matches states by name; any value outside the four cases yields Empty.
        /// </summary>
        public static GridState CastState(DarkChessGrid.GridState s)
        {
            GridState state = GridState.Empty;
            switch (s)
            {
                case DarkChessGrid.GridState.Back: state = GridState.Back; break;
                case DarkChessGrid.GridState.Front: state = GridState.Front; break;
                case DarkChessGrid.GridState.Empty: state = GridState.Empty; break;
                case DarkChessGrid.GridState.Lock: state = GridState.Lock; break;
            }

            return state;
        }
    }
}
