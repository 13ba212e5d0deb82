/*
 * Two groups of extension helpers. GetDescription turns an enum value into display text by reading
 * the DescriptionAttribute on the matching member through reflection, and falls back to the
 * value's name. The ObservableCollection helpers remove every item matching a predicate and add an
 * item only when it is absent. Each change goes through the collection's own Add or Remove, so
 * every change raises its own notification.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace SimpleShareWPF.Extensions
{
    public static class EnumExtension
    {
        // Gets the description added to an enum
        public static string GetDescription<T>(this T enumerationValue) where T : struct
        {
            // GetType on the boxed struct gives the runtime type. The generic constraint admits
            // any struct, so this IsEnum check is what limits the method to enums, throwing
            // ArgumentException otherwise.
            Type type = enumerationValue.GetType();
            if (!type.IsEnum)
            {
                throw new ArgumentException("EnumerationValue must be of Enum type", "enumerationValue");
            }

            //Tries to find a DescriptionAttribute for a potential friendly name
            //for the enum
            var memberInfo = type.GetMember(enumerationValue.ToString());
            if (memberInfo != null && memberInfo.Length > 0)
            {
                object[] attrs = memberInfo[0].GetCustomAttributes(typeof(DescriptionAttribute), false);

                if (attrs != null && attrs.Length > 0)
                {
                    //Pull out the description value
                    return ((DescriptionAttribute)attrs[0]).Description;
                }
            }
            //If we have no description attribute, just return the ToString of the enum
            return enumerationValue.ToString();
        }
    }
    public static class ObservableCollectionExtensions
    {
        /// <summary>
        /// Returns the number of matching items removed, which is 0 when none match.
        /// </summary>
        public static int Remove<T>(this System.Collections.ObjectModel.ObservableCollection<T> coll, Func<T, bool> condition)
        {
            var itemsToRemove = coll.Where(condition);
            if (itemsToRemove != null)
            {
                // The lazy Where query is copied into a list first, because removing items while
                // still enumerating the same collection would throw InvalidOperationException.
                var itemsToRemoveCount = itemsToRemove.ToList();
                foreach (var itemToRemove in itemsToRemoveCount)
                {
                    coll.Remove(itemToRemove);
                }
                return itemsToRemoveCount.Count;
            }
            return -1;
        }
        /// <summary>
        /// Uniqueness is decided by Contains, which uses the default equality of T. Returns true
        /// only when the item was actually added.
        /// </summary>
        public static bool AddUnique<T>(
       this System.Collections.ObjectModel.ObservableCollection<T> collection,
       T itemToBeAdded)
        {
            if (!collection.Contains(itemToBeAdded))
            {
                collection.Add(itemToBeAdded);
                return true;
            }
            return false;
        }
    }
}
