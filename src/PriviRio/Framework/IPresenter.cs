namespace PriviRio.Framework
{
    /// <summary>
    /// 一个MVP表示器（标记接口）。
    /// </summary>
    public interface IPresenter
    {
    }
}
