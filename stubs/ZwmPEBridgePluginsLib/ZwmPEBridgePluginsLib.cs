// 替身：中望机械(ZWCAD Mechanical)的互操作库 ZwmPEBridgePluginsLib。
// 只含本插件调用的成员，以及宿主一方(示例、测试)填充集合所需的 Add；真正的库随宿主安装。
using System;
using System.Collections.Generic;

namespace ZwmPEBridgePluginsLib
{
    //宿主调用插件的接口
    public interface IProjectFrameworkAddin
    {
        void CallBomMenuFunction(string bstrCommandName, string FileName, ref PETitleCollection ppPETitleCollection, ref PEBomCollections ppPEBomCollections, ref string bstrErrorMsg, ref Int32 bSucceeded);

        void CallTitleMenuFunction(string bstrCommandName, ref PETitleCollection ppPETitleCollection, string bstrFileName, ref string bstrErrorMsg, ref Int32 bSucceeded);
    }

    //操作是否成功
    public enum BSucceeded
    {
        NotSucceeded = 0,
        Succeeded = 1
    }

    //明细表字段标题集合
    public class PETitleCollection
    {
    }

    //明细表的一个字段：名称及值
    public class PEBom
    {
        public string BomName { get; set; }
        public string BomValue { get; set; }
    }

    //集合，索引从1开始
    public class PECollection<T>
    {
        readonly List<T> m_items = new List<T>();

        public int Counts
        {
            get { return m_items.Count; }
        }

        public T GetItem(int nIndex)
        {
            return m_items[nIndex - 1];
        }

        public void Add(T item)
        {
            m_items.Add(item);
        }
    }

    //明细表一行的字段集合
    public class PEBomCollection : PECollection<PEBom>
    {
    }

    //明细表所有行
    public class PEBomCollections : PECollection<PEBomCollection>
    {
    }
}
