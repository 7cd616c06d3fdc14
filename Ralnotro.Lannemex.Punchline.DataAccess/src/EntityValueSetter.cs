/*
 * Builds one entity of type T from a DataRow by copying each field's column into the property
 * named in that field's metadata. Fields whose property name is not in the dictionary are skipped.
 * Primary keys are converted to Int32, and DateTime columns become a nullable value. Encrypted
 * columns are AES-decrypted with the factory's shared key and IV. Any other value is copied
 * unchanged, with DBNull turned into null.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using Ralnotro.Lannemex.Punchline.Entities;
using System.Linq.Expressions;
using System.Reflection;
using Ralnotro.Lannemex.Punchline.Metadata;
using System.Data.SQLite;
using Ralnotro.Lannemex.Punchline.Enviroment;
using Ralnotro.Torravio.Punchline.Encryption;
using FieldInfo = Ralnotro.Lannemex.Punchline.Metadata.FieldInfo;


namespace Ralnotro.Lannemex.Punchline.DataAccess
{
    public static class EntityValueSetter
    {

        /// <summary>
        /// The dictionary is keyed by property name, but row columns are read by field.Name, so the
        /// two names can differ for the same field.
        /// </summary>
        public static T SetEntityValue<T>(DataRow row, FieldInfo[] fields, Dictionary<string, PropertyInfo> PropertyInfos)
                  where T : IEntity, new()
        {
            T entity = new T();
            foreach (FieldInfo field in fields)
            {
                if (PropertyInfos.ContainsKey(field.PropertyName))
                {
                    if (field.IsPrimaryKey)
                    {
                        //the type of id must be Int32
                        PropertyInfos[field.PropertyName].SetValue(entity, Convert.ToInt32(row[field.Name]), null);
                    }
                    else
                    {
                        //DateTime need process NULL
                        if (field.CLRType == typeof(DateTime))
                        {
                            DateTime? temp = null;
                            // A DBNull column leaves temp null, so the property is set from null
                            // instead of a converted date.
                            if (row[field.Name] != DBNull.Value)
                            {
                                temp = Convert.ToDateTime(row[field.Name]);
                            }
                            PropertyInfos[field.PropertyName].SetValue(entity, temp, null);
                        }
                        else if (field.IsEncrypted)//field is stored encrypted
                        {
                            // DBNull becomes null before decryption; otherwise the stored value's
                            // string form is what gets decrypted.
                            var xxx = row[field.Name] == DBNull.Value ? null : row[field.Name].ToString();
                            var us = EncryptionFactory.Get(EncryptionType.AES)
                                .Decrypt(xxx, EncryptionFactory.KEY, EncryptionFactory.IV);
                            PropertyInfos[field.PropertyName].SetValue(entity, us, null);
                        }
                        else
                        {
                            // Non-null values are passed without conversion, so the column's
                            // runtime type must be assignable to the property type or SetValue
                            // throws.
                            PropertyInfos[field.PropertyName].SetValue(entity, row[field.Name] == DBNull.Value ? null : row[field.Name], null);
                        }
                    }
                }
               
            }
            return entity;
        }

    }
}
