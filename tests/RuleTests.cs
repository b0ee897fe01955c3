using Xunit;

public class RuleTests
{
    [Fact]
    public void CaptureRules()
    {
        // Same colour never.
        Assert.False(new RedCar().canAttack(new RedSoilder()));
        // Rank against defence.
        Assert.True(new RedSi().canAttack(new BlackCar()));
        Assert.False(new RedSi().canAttack(new BlackKing()));
        Assert.True(new RedCar().canAttack(new BlackCar()));
        // The king cannot take the opposing soldier; the soldier takes the opposing king.
        Assert.False(new RedKing().canAttack(new BlackSoilder()));
        Assert.False(new BlackKing().canAttack(new RedSoilder()));
        Assert.True(new BlackSoilder().canAttack(new RedKing()));
        Assert.True(new RedSoilder().canAttack(new BlackKing()));
        Assert.False(new RedSoilder().canAttack(new BlackHorse()));
        // The cannon takes any opposing piece.
        Assert.True(new RedCannon().canAttack(new BlackKing()));
        Assert.True(new BlackCannon().canAttack(new RedSoilder()));
    }
}
