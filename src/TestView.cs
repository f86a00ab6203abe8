/// <summary>
/// 测试信息(广告回调等)输出到日志.
/// </summary>
public static class TestView
{
    /// <summary>
    /// Writes under GameDebug's "Test" tag.
    /// </summary>
    public static void log(string message)
    {
        GameDebug.Log("Test", message);
    }
}
