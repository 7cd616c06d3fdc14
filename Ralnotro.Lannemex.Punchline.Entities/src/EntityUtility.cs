/*
 * Ranks entity types by their depth in the hierarchy, from Root at 0 down to Ad at 5. HigherThan
 * and LowerThan are extension methods that compare those ranks, where a smaller number means a
 * higher level.
 */
using System;

namespace Ralnotro.Lannemex.Punchline.Entities
{
    public static class EntityUtility
    {
       public static int GetEntityTypeLevel(EntityType entityType)
        {
           switch (entityType)
           {
               case EntityType.Root:
                   return 0;
               case EntityType.Account:
                   return 1;                   
               case EntityType.Campaign:
                   return 2;
               case EntityType.AdGroup:
                   return 3;
               case EntityType.Keyword:
                   return 4;
               case EntityType.Ad:
                   return 5;
               case EntityType.None:
                   // None is ranked below every real level, so it is lower than all of them.
                   return Int32.MaxValue;
               default:
                   // Any other value throws, and this also makes both comparison methods throw.
                   throw new InvalidOperationException("不支持的类型!");
           }
        }


       /// <summary>
       /// Example: Campaign.HigherThan(Keyword) compares 2 &lt; 4 and returns true.
       /// </summary>
       public static bool HigherThan(this EntityType entityType1,EntityType entityType2)
       {
           return GetEntityTypeLevel(entityType1) < GetEntityTypeLevel(entityType2);
       }


       /// <summary>
       /// Example: Ad.LowerThan(AdGroup) compares 5 &gt; 3 and returns true; equal types give false
       /// in both methods.
       /// </summary>
       public static bool LowerThan(this EntityType entityType1, EntityType entityType2)
       {
           return GetEntityTypeLevel(entityType1) > GetEntityTypeLevel(entityType2);
       }        
    }
}
