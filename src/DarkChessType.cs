/*
 * Gives each piece kind a name, colour and attack/defend values, and decides captures in
 * canAttack. A capture needs opposite colours and an attack at least as high as the target's
 * defend, and the kings and soldiers override that rule against each other.
 */
using UnityEngine;
using System;

[Serializable]
public class DarkChessType {

	[SerializeField]
	public string name;

    public DarkChessType(string name, DarkChessColor color, int attack, int defend) {
        this.name = name;
        this.color = color;
        this.attack = attack;
        this.defend = defend;
    }

    public DarkChessColor color {
        get; protected set;
    }

    public int attack {
        get; protected set;
    }

    public int defend {
        get; protected set;
    }

    /// <summary>
    /// For example, a Horse (attack 2) against an enemy Car (defend 3) gives 2 &gt;= 3, which is
    /// false, while a Car against a Horse gives 3 &gt;= 2, which is true, and equal ranks can take
    /// each other. A Cannon's attack of 99 passes against any opposite-colour piece, and its defend
    /// of 2 lets a Horse or higher take it.
    /// </summary>
    public virtual bool canAttack(DarkChessType type) {
        if(color == type.color) {
            return false;
        }

        return attack >= type.defend;
    }
    
    public override string ToString()
    {
        return string.Format("{0}, Color: {1}, Atk: {2}, Def: {3}", name, color, attack, defend);
    }
}

public class BlackKing : DarkChessType {
    public BlackKing() : base("BlackKing", DarkChessColor.Black, 6, 6){ }
    
    /// <summary>
    /// An exact type check: the Black king refuses a Red soldier even though 6 &gt;= 1 would pass
    /// the base rule. Every other target falls back to the base rule.
    /// </summary>
    public override bool canAttack(DarkChessType type) {
        if(type.GetType() == typeof(RedSoilder)) {
            return false;
        }

        return base.canAttack(type);
    }
}
public class BlackSi : DarkChessType {
    public BlackSi() : base("BlackSi", DarkChessColor.Black, 5, 5){ }
}
public class BlackShun : DarkChessType {
    public BlackShun() : base("BlackShun", DarkChessColor.Black, 4, 4){ }
}
public class BlackCar : DarkChessType {
    public BlackCar() : base("BlackCar", DarkChessColor.Black, 3, 3){ }
}
public class BlackHorse : DarkChessType {
    public BlackHorse() : base("BlackHorse", DarkChessColor.Black, 2, 2){ }
}
public class BlackSoilder : DarkChessType {
    public BlackSoilder() : base("BlackSoilder", DarkChessColor.Black, 1, 1){ }

    /// <summary>
    /// A Black soldier may take the Red king despite 1 &lt; 6. This check runs before the base call
    /// and matches only that exact type, which is always Red.
    /// </summary>
    public override bool canAttack(DarkChessType type) {
        if(type.GetType() == typeof(RedKing)) {
            return true;
        }

        return base.canAttack(type);
    }
}
public class BlackCannon : DarkChessType {
    public BlackCannon() : base("BlackCannon", DarkChessColor.Black, 99, 2){ }
}

public class RedKing : DarkChessType {
    public RedKing() : base("RedKing", DarkChessColor.Red, 6, 6){ }

    public override bool canAttack(DarkChessType type) {
        if(type.GetType() == typeof(BlackSoilder)) {
            return false;
        }

        return base.canAttack(type);
    }
}
public class RedSi : DarkChessType {
    public RedSi() : base("RedSi", DarkChessColor.Red, 5, 5){ }
}
public class RedShun : DarkChessType {
    public RedShun() : base("RedShun", DarkChessColor.Red, 4, 4){ }
}
public class RedCar : DarkChessType {
    public RedCar() : base("RedCar", DarkChessColor.Red, 3, 3){ }
}
public class RedHorse : DarkChessType {
    public RedHorse() : base("RedHorse", DarkChessColor.Red, 2, 2){ }
}
public class RedSoilder : DarkChessType {
    public RedSoilder() : base("RedSoilder", DarkChessColor.Red, 1, 1){ }

    /// <summary>
    /// Mirror of the Black soldier rule: the Black king can be taken with attack 1.
    /// </summary>
    public override bool canAttack(DarkChessType type) {
        if(type.GetType() == typeof(BlackKing)) {
            return true;
        }

        return base.canAttack(type);
    }
}
public class RedCannon : DarkChessType {
    public RedCannon() : base("RedCannon", DarkChessColor.Red, 99, 2){ }
}
