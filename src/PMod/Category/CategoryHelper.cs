/*
 * Central registry that maps each category tag to one shared category object, and each category
 * group to an ordered list of tags, and answers lookups across the two tables. Most queries start
 * from groups, which are either passed in or taken from the overworld singleton's active groups.
 * They flatten those groups to tags in table order, drop repeats while keeping the first
 * occurrence, and then ask each tag's category object for its missions. Both tables are built once
 * by the static initializer and nothing here changes them afterwards, so every call returns the
 * same category object for a given tag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DefineEnum;
using PMod.Score;
using PMod.Overworld;
using PMod.Stats;

namespace PMod.Category
{
	internal static class CategoryHelper 
	{
		// Category instances
		private static readonly Dictionary<CATEGORY_TAG, AbstractCategory> CATEGORY_INSTANCES = new Dictionary<CATEGORY_TAG, AbstractCategory>
		{
				{ CATEGORY_TAG.ANY,                   new AnyPct()                      },
				{ CATEGORY_TAG.NO_BOOST,              new AnyPctNoBoost()               },
				{ CATEGORY_TAG.KEYBOARD,              new AnyPctKeyboard()              },
				{ CATEGORY_TAG.ANY_HIDDEN,            new AnyPctHidden()                },
				{ CATEGORY_TAG.ANY_POV,               new AnyPctPov()                   },
				{ CATEGORY_TAG.GUIDED_ANY,            new GuidedAnyPct()                },
				{ CATEGORY_TAG.ANY_URSA_KINTARO,      ClearObjectCategories.anyUrsaKintaro  },
				{ CATEGORY_TAG.ANY_URSA_BIG,          ClearObjectCategories.anyUrsaBig      },
				{ CATEGORY_TAG.ANY_URSA_POLAR,        ClearObjectCategories.anyUrsaPolar    },
				{ CATEGORY_TAG.ANY_URSA_MAN,          ClearObjectCategories.anyUrsaMan      },
				{ CATEGORY_TAG.ANY_URSA_CUB_STATUE,   ClearObjectCategories.anyUrsaCubStatue},
				{ CATEGORY_TAG.ANY_URSA_BEWARE,       ClearObjectCategories.anyUrsaBeware   },
				{ CATEGORY_TAG.ANY_URSA_CUB,          ClearObjectCategories.anyUrsaCub      },
				{ CATEGORY_TAG.ANY_URSA_CARVING,      ClearObjectCategories.anyUrsaCarving  },
				{ CATEGORY_TAG.ANY_URSA_TEDDY,        ClearObjectCategories.anyUrsaTeddy    },
				{ CATEGORY_TAG.ANY_URSA_CUBBY,        ClearObjectCategories.anyUrsaCubby    },
				{ CATEGORY_TAG.ANY_TAURUS_HOLY,       ClearObjectCategories.anyTaurusHoly   },
				{ CATEGORY_TAG.ANY_TAURUS_CUTE,       ClearObjectCategories.anyTaurusCute   },
				{ CATEGORY_TAG.ANY_TAURUS_LARGE_MILK, ClearObjectCategories.anyTaurusLargeMilk },
				{ CATEGORY_TAG.ANY_TAURUS_CALF,       ClearObjectCategories.anyTaurusCalf      },
				{ CATEGORY_TAG.ANY_TAURUS_DAIRY,      ClearObjectCategories.anyTaurusDairy   },
				{ CATEGORY_TAG.ANY_TAURUS_OX,         ClearObjectCategories.anyTaurusOx      },
				{ CATEGORY_TAG.ANY_TAURUS_NO_STEALING,     ClearObjectCategories.anyTaurusNoStealing  },
				{ CATEGORY_TAG.ANY_TAURUS_PYLON,           ClearObjectCategories.anyTaurusPylon       },
				{ CATEGORY_TAG.ANY_TAURUS_VENDING,                ClearObjectCategories.anyTaurusVending        },
				{ CATEGORY_TAG.ANY_TAURUS_MAN,                    ClearObjectCategories.anyTaurusMan            },
				{ CATEGORY_TAG.ANY_TAURUS_UMBRELLA,               ClearObjectCategories.anyTaurusUmbrella       },
				{ CATEGORY_TAG.MAX_SIZE,                          new MaxSize()                      },
				{ CATEGORY_TAG.MAX_OBJECTS,                       new MaxObjects()                   },
				{ CATEGORY_TAG.MIN_OBJECT_TYPES,                  new MinObjectTypes()               },
				{ CATEGORY_TAG.ALL_COUNTRIES,                     new AllCountries()                 },
				{ CATEGORY_TAG.THEME_OBJECTS_GOAL,                new ThemeObjectsGoal()             },
        		{ CATEGORY_TAG.THEME_OBJECTS_ALL,                 new ThemeObjectsAll()              },
				{ CATEGORY_TAG.NORTH_STAR_ANY,                    new NorthStarAny()                 },
        		{ CATEGORY_TAG.NORTH_STAR_10M,                    new NorthStar10m()                 },
				{ CATEGORY_TAG._1438_FIRST_RUN,                   _1438Categories.firstRun           },
				{ CATEGORY_TAG._1438_SECOND_RUN,                  _1438Categories.secondRun          },
				{ CATEGORY_TAG._1438_URSA_KINTARO,                _1438Categories.ursaKintaro        },
				{ CATEGORY_TAG._1438_TAURUS_HOLY,                 _1438Categories.taurusHoly         },
				{ CATEGORY_TAG.RBA_FIRST_RUN,                     RbaCategories.firstRun             },
				{ CATEGORY_TAG.RBA_ANY,                           RbaCategories.firstRunAny          },
				{ CATEGORY_TAG.RBA_NORTH_STAR_ANY,                RbaCategories.northStarAny         },
				{ CATEGORY_TAG.RBA_SECOND_RUN,                    RbaCategories.secondRun            },
				{ CATEGORY_TAG.RBA_TAURUS_HOLY,                   RbaCategories.taurusHoly           },
				{ CATEGORY_TAG.RBA_TAURUS_UMBRELLA,               RbaCategories.taurusUmbrella       },
				{ CATEGORY_TAG.RBA_URSA_KINTARO,                  RbaCategories.ursaKintaro          },
				{ CATEGORY_TAG.ETERNAL2_RING,                     _1438Categories.eternal2Ring       },
				{ CATEGORY_TAG.ENDLESS,							  new EndlessAnyPct()				 },
				{ CATEGORY_TAG.ENDLESS_OTHER,					  new EndlessOther()				 },
		};
		/// <summary>
		/// Display order of tags within each group. A tag may sit in several groups: ENDLESS is in
		/// four of them, and the ANY_TAURUS tags appear in both the speed and object groups. This
		/// array order decides which category comes first and which follows when cycling with
		/// GetNextCategoryTag. GUIDED is listed here but left out of the enabled groups.
		/// </summary>
		private static readonly Dictionary<CATEGORY_GROUP_TAG, CATEGORY_TAG[]> CATEGORY_GROUP_ORDERS = new Dictionary<CATEGORY_GROUP_TAG, CATEGORY_TAG[]>
		{
			{ CATEGORY_GROUP_TAG.SPEED_ANYPCT, new [] {
				CATEGORY_TAG.ANY,
				CATEGORY_TAG.NO_BOOST,
				CATEGORY_TAG.KEYBOARD,
				CATEGORY_TAG.ANY_URSA_KINTARO,
				CATEGORY_TAG.ANY_URSA_CUB,
				CATEGORY_TAG.ANY_TAURUS_HOLY,
				CATEGORY_TAG.THEME_OBJECTS_GOAL,
				CATEGORY_TAG.THEME_OBJECTS_ALL,
				CATEGORY_TAG.NORTH_STAR_ANY,
				CATEGORY_TAG.NORTH_STAR_10M,
				CATEGORY_TAG.ENDLESS,
				CATEGORY_TAG.ALL_COUNTRIES,
			} },
			{ CATEGORY_GROUP_TAG.GUIDED, new [] {
				CATEGORY_TAG.GUIDED_ANY,
			} },
			{ CATEGORY_GROUP_TAG.SPEED_1438, new [] {
				CATEGORY_TAG._1438_FIRST_RUN,
				CATEGORY_TAG._1438_SECOND_RUN,
				CATEGORY_TAG._1438_URSA_KINTARO,
				CATEGORY_TAG._1438_TAURUS_HOLY,
				CATEGORY_TAG.ETERNAL2_RING,
				CATEGORY_TAG.ANY_TAURUS_CUTE,
				CATEGORY_TAG.ANY_TAURUS_PYLON,
				CATEGORY_TAG.ANY_TAURUS_VENDING,
				CATEGORY_TAG.ANY_TAURUS_UMBRELLA,
				CATEGORY_TAG.ENDLESS,				
				CATEGORY_TAG.ENDLESS_OTHER,				
			} },
			{ CATEGORY_GROUP_TAG.SPEED_RBA, new [] {
				CATEGORY_TAG.RBA_FIRST_RUN,
				CATEGORY_TAG.RBA_ANY,
				CATEGORY_TAG.RBA_NORTH_STAR_ANY,
				CATEGORY_TAG.RBA_SECOND_RUN,
				CATEGORY_TAG.RBA_TAURUS_HOLY,
				CATEGORY_TAG.RBA_TAURUS_UMBRELLA,
				CATEGORY_TAG.RBA_URSA_KINTARO,
				CATEGORY_TAG.ETERNAL2_RING,
				CATEGORY_TAG.ANY_TAURUS_CUTE,
				CATEGORY_TAG.ANY_TAURUS_VENDING,
				CATEGORY_TAG.ANY_TAURUS_PYLON,
				CATEGORY_TAG.ENDLESS,				
				CATEGORY_TAG.ENDLESS_OTHER,				
			} },
			{ CATEGORY_GROUP_TAG.CHALLENGE, new [] {
				CATEGORY_TAG.ANY_HIDDEN,
				CATEGORY_TAG.ANY_POV,
				CATEGORY_TAG.MAX_SIZE,
				CATEGORY_TAG.MAX_OBJECTS,
				CATEGORY_TAG.THEME_OBJECTS_ALL,
				CATEGORY_TAG.MIN_OBJECT_TYPES,
				CATEGORY_TAG.ENDLESS,
				CATEGORY_TAG.ENDLESS_OTHER,
			} },
			{ CATEGORY_GROUP_TAG.COW_BEAR_OBJS, new [] {
				CATEGORY_TAG.ANY_URSA_KINTARO,
				CATEGORY_TAG.ANY_URSA_BIG,
				CATEGORY_TAG.ANY_URSA_POLAR,
				CATEGORY_TAG.ANY_URSA_MAN,
				CATEGORY_TAG.ANY_URSA_CUB_STATUE,
				CATEGORY_TAG.ANY_URSA_BEWARE,
				CATEGORY_TAG.ANY_URSA_CUB,
				CATEGORY_TAG.ANY_URSA_CARVING,
				CATEGORY_TAG.ANY_URSA_TEDDY,
				CATEGORY_TAG.ANY_URSA_CUBBY,
				CATEGORY_TAG.ANY_TAURUS_HOLY,
				CATEGORY_TAG.ANY_TAURUS_CUTE,
				CATEGORY_TAG.ANY_TAURUS_LARGE_MILK,
				CATEGORY_TAG.ANY_TAURUS_CALF,
				CATEGORY_TAG.ANY_TAURUS_DAIRY,
				CATEGORY_TAG.ANY_TAURUS_OX,
				CATEGORY_TAG.ANY_TAURUS_NO_STEALING,
				CATEGORY_TAG.ANY_TAURUS_PYLON,
				CATEGORY_TAG.ANY_TAURUS_VENDING,
				CATEGORY_TAG.ANY_TAURUS_MAN,
				CATEGORY_TAG.ANY_TAURUS_UMBRELLA,
			} },
		};

		/// <summary>
		/// Tag sets used by GetSumOfILsCategories, ordered independently of the group table (taurus
		/// before ursa here). Readonly only fixes the array reference, so callers must not write to
		/// the elements.
		/// </summary>
		public static readonly CATEGORY_TAG[] categoryGroup1438 = new [] { CATEGORY_TAG._1438_FIRST_RUN, CATEGORY_TAG._1438_SECOND_RUN, CATEGORY_TAG._1438_TAURUS_HOLY, CATEGORY_TAG._1438_URSA_KINTARO };
		/// <summary>
		/// Unlike the 1438 set, this one also holds three ANY_TAURUS tags. Those tags therefore
		/// resolve to the RBA set.
		/// </summary>
		public static readonly CATEGORY_TAG[] categoryGroupRba = new [] { CATEGORY_TAG.RBA_FIRST_RUN, CATEGORY_TAG.RBA_ANY, CATEGORY_TAG.RBA_NORTH_STAR_ANY, CATEGORY_TAG.RBA_SECOND_RUN, CATEGORY_TAG.RBA_TAURUS_HOLY, CATEGORY_TAG.RBA_TAURUS_UMBRELLA, CATEGORY_TAG.RBA_URSA_KINTARO, CATEGORY_TAG.ANY_TAURUS_CUTE, CATEGORY_TAG.ANY_TAURUS_VENDING, CATEGORY_TAG.ANY_TAURUS_PYLON };

		public static List<CATEGORY_GROUP_TAG> GetEnabledCategoryGroups()
		{
			// Builds a fresh list from the group table's keys minus GUIDED, so the caller may
			// change it freely.
			return CATEGORY_GROUP_ORDERS.Keys.Where(tag => tag != CATEGORY_GROUP_TAG.GUIDED).ToList();
		}

		public static AbstractCategory GetCategoryInstance(CATEGORY_TAG categoryTag)
		{
			// Returns null rather than throwing for a tag with no entry. Several methods below
			// index the table directly and throw KeyNotFoundException instead.
			return CATEGORY_INSTANCES.ContainsKey(categoryTag) ? CATEGORY_INSTANCES[categoryTag] : null;
		}

		public static CATEGORY_TAG[] CategoriesInGroup(CATEGORY_GROUP_TAG group)
		{
			// Throws KeyNotFoundException for a group absent from the table. It hands back the
			// table's own array, so the caller must not modify it.
			return CATEGORY_GROUP_ORDERS[group];
		}

		public static CATEGORY_TAG[] CategoriesInActiveGroups()
		{
			var overworld = SingletonMonoBehaviour<PModOverworld>.Instance;
			// SelectMany keeps group order and then the order within each group, and Distinct
			// keeps the first occurrence. With SPEED_ANYPCT and CHALLENGE both active, ENDLESS
			// appears once, at its SPEED_ANYPCT position.
			var uniqueCategoryTags = overworld.ActiveCategoryGroupTags().SelectMany(CategoriesInGroup).Distinct();
			return uniqueCategoryTags.ToArray();
		}

		public static bool IsCategoryInGroup(CATEGORY_GROUP_TAG group, CATEGORY_TAG category)
		{
			// Linear scan of the group's array; an unknown group throws.
			return CATEGORY_GROUP_ORDERS[group].Contains(category);
		}

		public static GAMEINFO_MIS[] GetCategoryMissions(CATEGORY_TAG categoryTag)
		{
			// Null for an unregistered tag, the same as GetCategoryInstance, instead of an empty
			// array.
			return CATEGORY_INSTANCES.ContainsKey(categoryTag) ? CATEGORY_INSTANCES[categoryTag].GetRelevantMissions() : null;
		}

		public static CATEGORY_TAG[] GetSumOfILsCategories(CATEGORY_TAG category)
		{
			// The 1438 set is checked first. Example: ANY_TAURUS_CUTE is only in the RBA set, so
			// it yields categoryGroupRba, while ETERNAL2_RING is in neither set and yields null.
			return categoryGroup1438.Contains(category) ? categoryGroup1438 
			               : categoryGroupRba.Contains(category) ? categoryGroupRba 
			               : null;
		}

		public static bool IsMissionInCategory(CATEGORY_TAG category, GAMEINFO_MIS mission)
		{
			// Indexes the table directly, so an unregistered tag throws instead of returning
			// false.
			return CATEGORY_INSTANCES[category].GetRelevantMissions().Contains(mission);
		}

		public static CATEGORY_TAG[] GetCategoriesRelevantToMission(IEnumerable<CATEGORY_GROUP_TAG> groups, GAMEINFO_MIS mission)
		{
			// GetRelevantMissions is called once for each candidate tag. The resulting order,
			// groups first and then tags within each group with duplicates dropped, is the order
			// used for the initial category and for cycling. The array is empty when no category
			// covers the mission.
			return groups.SelectMany(CategoriesInGroup).Where(tag => CATEGORY_INSTANCES[tag].GetRelevantMissions().Contains(mission)).Distinct().ToArray();
		}

		public static Dictionary<GAMEINFO_MIS, bool> GetMissionsRelevantToGroup(CATEGORY_GROUP_TAG group)
		{
			// The dictionary serves as a set: every value written is true, and a mission shared by
			// several categories just overwrites its own entry.
			var result = new Dictionary<GAMEINFO_MIS, bool>();
			foreach (var tag in CATEGORY_GROUP_ORDERS[group])
			{
				// Every tag in the group table has an entry in the instance table, and this loop
				// depends on that, because a null here would throw on the next line.
				var category = GetCategoryInstance(tag);
				foreach (var mission in category.GetRelevantMissions())
				{
					result[mission] = true;
				}
			}
			return result;
		}

		public static bool IsCategoryRelevantToGroup(CATEGORY_GROUP_TAG group, CATEGORY_TAG category)
		{
			// Gives the same answer as IsCategoryInGroup, checked through a List copy of the group
			// array.
			return CategoriesInGroup(group).ToList().Contains(category);
		}

		public static Dictionary<GAMEINFO_MIS, bool> GetMissionsRelevantToActiveGroups()
		{
			var overworld = SingletonMonoBehaviour<PModOverworld>.Instance;
			var activeGroups = overworld.ActiveCategoryGroupTags();
			// One seed dictionary is threaded through every step and mutated in place, which
			// yields the union of all active groups' missions. With no active groups, the empty
			// seed is returned.
			return activeGroups.Aggregate(new Dictionary<GAMEINFO_MIS, bool>(), (result, groupTag) =>
			{
				foreach (var keyValuePair in GetMissionsRelevantToGroup(groupTag))
				{
					result[keyValuePair.Key] = keyValuePair.Value;
				}
				return result;
			});
		}

		public static CATEGORY_TAG GetInitialCategoryTag(IEnumerable<CATEGORY_GROUP_TAG> groups, GAMEINFO_MIS mission)
		{
			// Takes the first tag in GetCategoriesRelevantToMission order. If no category in the
			// given groups covers the mission, indexing the empty array throws
			// IndexOutOfRangeException.
			return GetCategoriesRelevantToMission(groups, mission)[0];
		}

		public static CATEGORY_TAG GetNextCategoryTag(IEnumerable<CATEGORY_GROUP_TAG> groups, GAMEINFO_MIS mission, CATEGORY_TAG currentTag)
		{
			var categories = GetCategoriesRelevantToMission(groups, mission);
			var i = Array.FindIndex(categories, tag => tag == currentTag);
			// Cycles through the relevant tags and wraps to the first. Example with [A, B, C]:
			// current B gives C, current C gives A, and a current tag not in the list also gives
			// A. An empty list throws, as in GetInitialCategoryTag.
			return i < 0 || i == categories.Length - 1 ? categories[0] : categories[i + 1];
		}

		public static CATEGORY_TAG? GetAliasedStatCategory(CATEGORY_TAG category)
		{
			// A null result means the category has no alias. An unregistered tag throws here
			// rather than returning null.
			return CATEGORY_INSTANCES[category].GetAliasedStatCategory();
		}

		public static SCORE_TAG GetCategoryScoreTag(CATEGORY_TAG category)
		{
			// Each category object supplies its own score tag; an unregistered tag throws
			// KeyNotFoundException.
			var scoreTag = CATEGORY_INSTANCES[category].GetScoreTag();
			return scoreTag;
		}

		public static bool IsCategoryEndless(CATEGORY_TAG category)
		{
			// Decided by tag alone, without consulting the category objects, so a new endless tag
			// must be added here as well.
			return category == CATEGORY_TAG.ENDLESS || category == CATEGORY_TAG.ENDLESS_OTHER;
		}

		public static RUN_GROUP_TAG? GetPrimaryRunGroup(RunID runId)
		{
			// Uses the run's category and mission. For an unregistered category,
			// GetCategoryInstance returns null and this call throws NullReferenceException.
			return GetCategoryInstance(runId.category).GetPrimaryRunGroup(runId.mission);
		}
	}
}
