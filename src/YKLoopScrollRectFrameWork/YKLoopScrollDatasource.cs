/*
 * Data sources for looping scroll lists. An abstract contract covers the count, the object at an
 * index, and pushing an index onto a cell. A singleton default treats the index itself as the
 * data. A generic list-backed source is specialised for two item record types, and its contents
 * change only through the Insert and Delete methods.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace YKLoopScrollRectFrameWork
{
    public abstract class YKBaseDataSource
    {
        public abstract void ProvideData(Transform transform, int dataIndex);
        public abstract object GetProvideData(int dataIndex);
        public abstract int GetDataCount();
        
    }

    public class YKLoopScrollDefalutSource : YKBaseDataSource
    {
        private YKLoopScrollDefalutSource()
        {
        }

        /// <summary>
        /// The private constructor means this shared instance is the only one.
        /// </summary>
        public static readonly YKLoopScrollDefalutSource Instance = new YKLoopScrollDefalutSource();

        public override void ProvideData(Transform transform, int idx)
        {
            // Pushes the index to the cell through Unity's SendMessage, which calls every
            // ScrollCellIndex method on the GameObject's components. With the default options,
            // Unity logs an error if none has one.
            transform.SendMessage("ScrollCellIndex", idx);
     
        }

        public override object GetProvideData(int idx)
        {
            return idx;
        }

        public override int GetDataCount()
        {
            // A fixed count of 1000, independent of any data.
            return 1000;
        }
    }

    public  class PackItemData
    {
        public string m_name;
        public int m_moneyConut;
        public int m_iconTexture;
        public int m_startCount;
        public int m_curNum;
        public int m_goldType;
    }

    public  class WeaponItemData
    {
        public string m_name;
        public int m_moneyCount;
        public int m_iconTexture;
        public string m_des;
        public int m_impactValue;
        public int m_goldType;
    }


    public class YKGenericDataLitSource<T>:YKBaseDataSource
    {
        List<T> m_dataSource = new List<T>();

        public YKGenericDataLitSource()
        {
            
        }

        public override void ProvideData(Transform transform, int dataIndex)
        {

        }

        public override object GetProvideData(int dataIndex)
        {
            // An index at or past Count yields null instead of throwing.
            if(dataIndex<m_dataSource.Count)
                return m_dataSource[dataIndex];
            return null;
        }

        public override int GetDataCount()
        {
            return m_dataSource.Count;
        }

        public virtual void Insert(T data)
        {
            // Null items are skipped, so they never add to GetDataCount.
            if(data==null)
                return;
            m_dataSource.Add(data);
        }

        public virtual void Insert(T data,int insertIndex)
        {
            if(data==null)
                return;
            // List.Insert requires 0 <= insertIndex <= Count, and an insertIndex equal to Count
            // appends.
            m_dataSource.Insert(insertIndex,data);
        }

        public virtual void Delete(T data)
        {
            if(data==null)
                return;
            // Removes only the first item equal to data. An absent item changes nothing.
            m_dataSource.Remove(data);
        }

        public virtual void Delete(int dataIndex)
        {
            // An out-of-range index is ignored without error.
            if(dataIndex<0||dataIndex>=m_dataSource.Count)
                return;
            m_dataSource.RemoveAt(dataIndex);
        }

    }


    public class PlayerPackDataSource:YKGenericDataLitSource<PackItemData>
    {
        public PlayerPackDataSource()
        {
            
        }

    }

    public class WeaponDataSource : YKGenericDataLitSource<WeaponItemData>
    {
        public WeaponDataSource()
        {

        }

    }



}
