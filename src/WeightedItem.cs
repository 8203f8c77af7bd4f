/*
 * Pairs a prefab name with an integer weight for weighted item picking.
 */
namespace RollOfTheScout
{
    public struct WeightedItem
    {
        public string PrefabName;
        public int Weight;
        public WeightedItem(string prefabName, int weight)
        {
            PrefabName = prefabName;
            Weight = weight;
        }
    }
}
