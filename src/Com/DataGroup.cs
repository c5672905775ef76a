/*
 * Declares small value holders that pair an item or task ID with a count or parameter. ItemGroup
 * is the only one with behaviour. Scaling it by a multiplier truncates the count toward zero,
 * equality compares both ID and count, and a null or empty ID marks it empty. ItemLongGroup widens
 * an ItemGroup count to long, while DataGroup keeps both of its fields as strings.
 */
namespace Com
{
    public struct DungeonReward
    {
        public string itemID;
        public int count;
        public string itemDesc;

        public DungeonReward(string ID, int cnt = 0, string desc = "")
        {
            itemID = ID;
            count = cnt;
            itemDesc = desc;
        }
    }

    public struct ItemGroup
    {
        public string itemID;
        public int count;

        /// <summary>
        /// Emptiness is judged by the ID alone, so a group with a null ID and a nonzero count still
        /// reports empty.
        /// </summary>
        public bool isEmpty => string.IsNullOrEmpty(itemID);

        public ItemGroup(string ID, int cnt = 0)
        {
            itemID = ID;
            count = cnt;
        }

        public ItemGroup(ItemGroup other)
        {
            itemID = other.itemID;
            count = other.count;
        }

        /// <summary>
        /// Sets the ID to the empty string rather than null; isEmpty treats both alike, so a
        /// cleared group and a default one both report empty.
        /// </summary>
        public void Clear()
        {
            itemID = string.Empty;
            count = 0;
        }

        /// <summary>
        /// The count is scaled and then truncated toward zero, e.g. count 5 times 0.5f gives 2.5
        /// and then 2; the ID is kept.
        /// </summary>
        public static ItemGroup operator *(ItemGroup itemGroup, float percent)
        {
            return new ItemGroup(itemGroup.itemID, (int) (itemGroup.count * percent));
        }

        /// <summary>
        /// Multiplies the count by a whole factor, e.g. 3 times 4 gives 12; in the default
        /// unchecked context an overflowing product wraps.
        /// </summary>
        public static ItemGroup operator *(ItemGroup itemGroup, int percent)
        {
            return new ItemGroup(itemGroup.itemID, (int) (itemGroup.count * percent));
        }

        public static bool operator ==(ItemGroup itemGroupA, ItemGroup itemGroupB)
        {
            return itemGroupA.itemID == itemGroupB.itemID && itemGroupA.count == itemGroupB.count;
        }

        public static bool operator !=(ItemGroup itemGroupA, ItemGroup itemGroupB)
        {
            return itemGroupA.itemID != itemGroupB.itemID || itemGroupA.count != itemGroupB.count;
        }

        /// <summary>
        /// Defers to ValueType.Equals, which compares the fields of a boxed ItemGroup; the typed
        /// overload below compares ID and count directly.
        /// </summary>
        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }

        public bool Equals(ItemGroup itemGroup)
        {
            return itemID == itemGroup.itemID && count == itemGroup.count;
        }

        /// <summary>
        /// Adds the string hash to the count, e.g. a null or empty ID with count 3 hashes to 3, so
        /// groups that compare equal share a hash.
        /// </summary>
        public override int GetHashCode()
        {
            if (string.IsNullOrEmpty(itemID))
            {
                return count;
            }
            else
            {
                return itemID.GetHashCode() + count;
            }
        }
    }

    public struct ItemLongGroup
    {
        public string itemID;
        public long count;

        public bool isEmpty => string.IsNullOrEmpty(itemID);

        public ItemLongGroup(string ID, long cnt = 0)
        {
            itemID = ID;
            count = cnt;
        }

        /// <summary>
        /// Widens the int count to long, which cannot lose value.
        /// </summary>
        public ItemLongGroup(ItemGroup other)
        {
            itemID = other.itemID;
            count = other.count;
        }

        public void Clear()
        {
            itemID = string.Empty;
            count = 0;
        }
    }


    public class DataGroup
    {
        public string itemID = string.Empty;
        public string itemNum = string.Empty;

        public DataGroup(string ID, string cnt)
        {
            itemID = ID;
            itemNum = cnt;
        }

        public DataGroup(DataGroup other)
        {
            itemID = other.itemID;
            itemNum = other.itemNum;
        }
    }

    public class DataIntGroup
    {
        public int id = 0;

        public int num = 0;

        public DataIntGroup(int ID, int cnt)
        {
            id = ID;
            num = cnt;
        }
    }

    public class TaskGroup
    {
        public int taskID = 0;
        public int stepID = 0;

        public TaskGroup(int task, int step)
        {
            taskID = task;
            stepID = step;
        }
    }

    public struct DataTypeGroup
    {
        public int type;
        public string param;

        public DataTypeGroup(int type, string param)
        {
            this.type = type;
            this.param = param;
        }
    }

    public struct IntConstGroup
    {
        public int type;
        public int param;

        public IntConstGroup(int type, int param)
        {
            this.type = type;
            this.param = param;
        }
    }
}
