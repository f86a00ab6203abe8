/*
 * Persistent and Project are the only two storage choices.
 */
namespace RalbeVex.Public
{
    /// <summary>数据文件在哪里：内部存储或Resources</summary>
    public enum DataType
    {
        Persistent,
        Project
    }
}
