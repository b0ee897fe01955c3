/*
 * Defines piece types as values with colour, attack and defence, the capture rule between them,
 * and a factory holding one fixed entry per colour and rank plus a None entry. Board structs
 * obtain their types from the factory by name. The struct keeps default value equality, so types
 * with the same fields compare equal, which lets them serve as keys in the weight dictionaries.
 */
namespace DarkChessStruct
{
    public struct DarkChessTypeStruct
    {
        public DarkChessTypeStruct(ChessType type, DarkChessColor color, int attack, int defend)
        {
            this.type = type;
            this.color = color;
            this.attack = attack;
            this.defend = defend;
        }

        /// <summary>
        /// Null has Neutral colour and -1 for both values, the same fields as the factory's last
        /// entry.
        /// </summary>
        public static DarkChessTypeStruct Null = new DarkChessTypeStruct(ChessType.None, DarkChessColor.Neutral, -1, -1);

        public enum ChessType
        {
            King,
            Si,
            Shun,
            Car,
            Horse,
            Soilder,
            Cannon,
            None,
        }

        public ChessType type;
        public DarkChessColor color
        {
            get;
            private set;
        }
        public int attack
        {
            get;
            private set;
        }
        public int defend
        {
            get;
            private set;
        }
        /// <summary>
        /// Checks run in order: the same colour, two Neutrals included, never attacks; a King never
        /// takes a Soilder; a Soilder always takes a King; otherwise attack must reach defence.
        /// Horse (2) on Car (3) fails, Car on Car (3 &gt;= 3) succeeds, a Cannon's 99 beats every
        /// defence, and a Soilder (1) cannot take a Cannon (2). Any coloured piece passes against
        /// the None type's -1, so callers filter to face-up grids first.
        /// </summary>
        public bool canAttack(DarkChessTypeStruct enemy)
        {
            if (color == enemy.color)
            {
                return false;
            }
            if(type == ChessType.King)
            {
                if(enemy.type == ChessType.Soilder)
                {
                    return false;
                }
            }
            if (type == ChessType.Soilder)
            {
                if (enemy.type == ChessType.King)
                {
                    return true;
                }
            }
            return attack >= enemy.defend;
        }

        /// <summary>
        /// Relies on type.name matching a factory name; an unknown name gives the None entry.
        /// </summary>
        public static DarkChessTypeStruct CastChessType(DarkChessType type)
        {
            return DarkChessTypeStructFactory.GetChessType(type.name);
        }

        public override string ToString()
        {
            return string.Format("{0}{1}, Atk: {2}, Def: {3}", color, type, attack, defend);
        }
    }

    /// <summary>
    /// Entries 0 to 6 hold black King to Cannon, 7 to 13 the same order for red, and 14 the None
    /// entry; GetChessType hands out copies of these struct entries.
    /// </summary>
    public class DarkChessTypeStructFactory
    {
        static DarkChessTypeStruct[] chessDatas = new DarkChessTypeStruct[]
        {
            new DarkChessTypeStruct(DarkChessTypeStruct.ChessType.King,DarkChessColor.Black,6,6),
            new DarkChessTypeStruct(DarkChessTypeStruct.ChessType.Si,DarkChessColor.Black,5,5),
            new DarkChessTypeStruct(DarkChessTypeStruct.ChessType.Shun,DarkChessColor.Black,4,4),
            new DarkChessTypeStruct(DarkChessTypeStruct.ChessType.Car,DarkChessColor.Black,3,3),
            new DarkChessTypeStruct(DarkChessTypeStruct.ChessType.Horse,DarkChessColor.Black,2,2),
            new DarkChessTypeStruct(DarkChessTypeStruct.ChessType.Soilder,DarkChessColor.Black,1,1),
            new DarkChessTypeStruct(DarkChessTypeStruct.ChessType.Cannon,DarkChessColor.Black,99,2),

            new DarkChessTypeStruct(DarkChessTypeStruct.ChessType.King,DarkChessColor.Red,6,6),
            new DarkChessTypeStruct(DarkChessTypeStruct.ChessType.Si,DarkChessColor.Red,5,5),
            new DarkChessTypeStruct(DarkChessTypeStruct.ChessType.Shun,DarkChessColor.Red,4,4),
            new DarkChessTypeStruct(DarkChessTypeStruct.ChessType.Car,DarkChessColor.Red,3,3),
            new DarkChessTypeStruct(DarkChessTypeStruct.ChessType.Horse,DarkChessColor.Red,2,2),
            new DarkChessTypeStruct(DarkChessTypeStruct.ChessType.Soilder,DarkChessColor.Red,1,1),
            new DarkChessTypeStruct(DarkChessTypeStruct.ChessType.Cannon,DarkChessColor.Red,99,2),

            new DarkChessTypeStruct(DarkChessTypeStruct.ChessType.None,DarkChessColor.Neutral,-1,-1),
        };

        public static DarkChessTypeStruct GetChessType(string chessName)
        {
            // Starting from the last entry makes any unlisted name, "Null" included, return None.
            DarkChessTypeStruct chessType = chessDatas[chessDatas.Length-1];
            switch (chessName)
            {
                case "BlackKing":
                    chessType = chessDatas[0];
                    break;
                case "BlackSi":
                    chessType = chessDatas[1];
                    break;
                case "BlackShun":
                    chessType = chessDatas[2];
                    break;
                case "BlackCar":
                    chessType = chessDatas[3];
                    break;
                case "BlackHorse":
                    chessType = chessDatas[4];
                    break;
                case "BlackSoilder":
                    chessType = chessDatas[5];
                    break;
                case "BlackCannon":
                    chessType = chessDatas[6];
                    break;

                case "RedKing":
                    chessType = chessDatas[7];
                    break;
                case "RedSi":
                    chessType = chessDatas[8];
                    break;
                case "RedShun":
                    chessType = chessDatas[9];
                    break;
                case "RedCar":
                    chessType = chessDatas[10];
                    break;
                case "RedHorse":
                    chessType = chessDatas[11];
                    break;
                case "RedSoilder":
                    chessType = chessDatas[12];
                    break;
                case "RedCannon":
                    chessType = chessDatas[13];
                    break;
            }
            return chessType;
        }
    }
}
