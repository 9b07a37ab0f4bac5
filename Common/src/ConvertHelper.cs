/*
 * Builds typed objects from a DataTable by matching public property names to column names. For
 * each row, a new T is created through its parameterless constructor, and each writable property
 * whose name is a column gets that cell's value. DBNull cells are skipped, so the property keeps
 * its constructor default. ConvertToList returns a List<T> and ConvertToBindingList a
 * BindingList<T>; both keep row order and rethrow any failure.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Reflection;

namespace Common
{
    public  class ConvertHelper<T> where T:new()
    {
        public List<T> ConvertToList(DataTable dt)
        {
            try
            {
                List<T> list = new List<T>();
                Type tOriginal = typeof(T);
                string strTemp = string.Empty;

                foreach (DataRow row in dt.Rows)
                {
                    T t = new T();
                    PropertyInfo[] propertys = t.GetType().GetProperties();
                    foreach (PropertyInfo pi in propertys)
                    {
                        try
                        {
                            strTemp = pi.Name;
                            // DataColumnCollection.Contains also matches names that differ only in
                            // case when the match is unique, so a property Name can match a column
                            // "NAME".
                            if (dt.Columns.Contains(strTemp))
                            {
                                if (!pi.CanWrite) continue;
                                object value = row[strTemp];
                                // SetValue does no type conversion. For example, an Int64 column
                                // assigned to an int property throws ArgumentException, which ends
                                // the whole conversion.
                                if (value != System.DBNull.Value)
                                    pi.SetValue(t, value, null);
                            }
                        }
                        catch (Exception ex)
                        {
                            throw ex;
                        }
                    }
                    list.Add(t);
                }
                return list;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Same mapping as ConvertToList. Here the inner try covers only the read and assignment,
        /// and the list is created before the outer try.
        /// </summary>
        public BindingList<T> ConvertToBindingList(DataTable dt)
        {
            BindingList<T> List = new BindingList<T>();
            try
            {
                Type tOriginal = typeof(T);
                string strTemp = string.Empty;

                foreach (DataRow row in dt.Rows)
                {
                    T t = new T();
                    PropertyInfo[] propertys = t.GetType().GetProperties();
                    foreach (PropertyInfo pi in propertys)
                    {
                        strTemp = pi.Name;
                        if (dt.Columns.Contains(strTemp))
                        {
                            try
                            {
                                if (!pi.CanWrite) continue;
                                object value = row[strTemp];
                                if (value != DBNull.Value)
                                    pi.SetValue(t, value, null);
                            }
                            catch (Exception ex)
                            {
                                throw ex;
                            }
                        }
                    }
                    List.Add(t);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return List;
        }
    }
}
