//配方信息(Data/recipe)
public class RecipeInfo
{
    /// <summary>
    /// A plain data holder with no constructor, so every field starts at zero until set.
    /// </summary>
    public int recipeId;
    public int inputId;
    public int inputNum;
    public int outputId;
    public int outputNum;

    /// <summary>
    /// 生产一个需要的秒数
    /// </summary>
    public int yieldTime;

    public int unlockLevel;
}
