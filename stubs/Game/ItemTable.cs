// Stand-in for the game's item content (a data table, not the game's assets): every prefab name that
// the plug-in and its config defaults use. Columns: name | item id ("-" = a world prefab, not an item)
// | tags | food (has Action_RestoreHunger) | total uses (-1 = unlimited) | parts (extra components).
// Parts: friend (usable on a friend), backpack, amulet, healgem, superjump, clone, bugle, hook,
// reduceuses, antizooka (spawns AntiSphere), sprint / infinite (eating gives FasterBoi / InfiniteStamina),
// tornado, antisphere, beetle, zombie, scoutmaster.
internal static class ItemTable
{
    internal const string Rows = """
        Airplane Food                | 1   | PackagedFood        | food | -1 | friend
        AloeVera                     | 2   |                     |      | -1 | friend
        Amulet_Clone                 | 3   |                     |      | -1 | amulet clone friend
        Amulet_Healing               | 4   |                     |      | -1 | amulet healgem friend
        Amulet_InfiniteStamina       | 5   |                     |      | -1 | amulet friend
        Amulet_SuperJump             | 6   |                     |      | -1 | amulet superjump friend
        AncientIdol                  | 7   | Mystical            |      | -1 |
        Anti-Rope Spool              | 8   | Mystical            |      | -1 |
        AntiZooka                    | 9   | Mystical            |      | 1  | antizooka
        Antidote                     | 10  |                     |      | -1 | friend
        Apple Berry Green            | 11  | Berry               | food | -1 | friend
        Apple Berry Red              | 12  | Berry               | food | -1 | friend
        Apple Berry Yellow           | 13  | Berry               | food | -1 | friend
        Backpack                     | 14  | BackpackItem        |      | -1 | backpack
        Balloon                      | 15  |                     |      | -1 |
        BalloonBunch                 | 16  |                     |      | -1 |
        Bandages                     | 17  |                     |      | -1 | friend
        Basketball                   | 18  |                     |      | -1 |
        Beehive                      | 19  |                     |      | -1 |
        Berrynana Blue               | 20  | Berry               | food | -1 | friend
        Berrynana Brown              | 21  | Berry               | food | -1 | friend
        Berrynana Peel Blue Variant  | 22  |                     |      | -1 |
        Berrynana Peel Brown Variant | 23  |                     |      | -1 |
        Berrynana Peel Pink Variant  | 24  |                     |      | -1 |
        Berrynana Peel Yellow        | 25  |                     |      | -1 |
        Berrynana Pink               | 26  | Berry               | food | -1 | friend
        Berrynana Yellow             | 27  | Berry               | food | -1 | friend
        BingBong                     | 28  |                     |      | -1 |
        Binoculars                   | 29  |                     |      | -1 |
        BookOfBones                  | 30  | Mystical            |      | 3  |
        BounceShroom                 | 31  |                     |      | -1 |
        Bugfix                       | 32  |                     | food | -1 | friend
        BugfixOnYou                  | 33  |                     |      | -1 |
        Bugle                        | 34  |                     |      | -1 | bugle
        Bugle_Magic                  | 35  | Mystical            |      | -1 | bugle
        Bugle_Scoutmaster Variant    | 36  |                     |      | -1 | bugle
        CactusBall                   | 37  |                     |      | -1 |
        Candle                       | 38  |                     |      | -1 |
        ChainShooter                 | 39  |                     |      | 1  |
        Cheat Compass                | 40  |                     |      | -1 |
        Cheat Compass 1              | 41  |                     |      | -1 |
        ClimbingSpike                | 42  |                     |      | -1 |
        CloudFungus                  | 43  |                     |      | -1 |
        Clusterberry Black           | 44  | Berry               | food | -1 | friend
        Clusterberry Red             | 45  | Berry               | food | -1 | friend
        Clusterberry Yellow          | 46  | Berry               | food | -1 | friend
        Compass                      | 47  |                     |      | -1 |
        Cure-All                     | 48  | Mystical            |      | -1 | friend
        Cursed Skull                 | 49  | Mystical            |      | -1 |
        Dynamite                     | 50  |                     |      | -1 |
        EarlyWorm                    | 51  |                     | food | -1 | friend
        Egg                          | 52  | GourmandRequirement | food | -1 | friend
        EggTurkey                    | 53  | GourmandRequirement | food | -1 | friend
        Energy Drink                 | 54  | PackagedFood        | food | -1 | friend sprint
        Fannypack                    | 55  | BackpackItem        |      | -1 | backpack
        FireWood                     | 56  |                     |      | -1 |
        FirstAidKit                  | 57  |                     |      | 3  | friend
        Flag_Plantable_Checkpoint    | 58  |                     |      | -1 |
        Flare                        | 59  |                     |      | -1 |
        FortifiedMilk                | 60  | PackagedFood        | food | -1 | friend
        Frisbee                      | 61  |                     |      | -1 |
        FrogLegs                     | 62  | GourmandRequirement | food | -1 | friend
        Glider                       | 63  |                     |      | -1 |
        Glizzy                       | 64  | GourmandRequirement | food | -1 | friend
        Granola Bar                  | 65  | PackagedFood        | food | -1 | friend
        Guidebook                    | 66  |                     |      | -1 |
        GuidebookPageScroll Variant  | 67  |                     |      | -1 |
        HealingDart Variant          | 68  |                     |      | 3  |
        HealingPuffShroom            | 69  |                     |      | -1 |
        Heat Pack                    | 70  |                     |      | -1 |
        Item_Coconut                 | 71  | Beachfood           | food | -1 | friend
        Item_Coconut_half            | 72  | Beachfood           | food | -1 | friend
        Item_Honeycomb               | 73  |                     | food | -1 | friend
        Jetpack                      | 74  | BackpackItem        |      | -1 | backpack
        Kingberry Green              | 75  | Berry               | food | -1 | friend
        Kingberry Purple             | 76  | Berry               | food | -1 | friend
        Kingberry Yellow             | 77  | Berry               | food | -1 | friend
        Lantern                      | 78  |                     |      | -1 |
        Lantern_Faerie               | 79  | Mystical            |      | -1 |
        Lollipop                     | 80  | PackagedFood        | food | -1 | friend infinite
        MagicBean                    | 81  |                     |      | -1 |
        Mandrake                     | 82  |                     |      | -1 |
        Marshmallow                  | 83  | PackagedFood        | food | -1 | friend
        MedicinalRoot                | 84  |                     |      | -1 | friend
        Mushroom Chubby              | 85  | Mushroom            | food | -1 | friend
        Mushroom Cluster             | 86  | Mushroom            | food | -1 | friend
        Mushroom Cluster Poison      | 87  | Mushroom            | food | -1 | friend
        Mushroom Glow                | 88  | Mushroom            | food | -1 | friend
        Mushroom Lace                | 89  | Mushroom            | food | -1 | friend
        Mushroom Lace Poison         | 90  | Mushroom            | food | -1 | friend
        Mushroom Normie              | 91  | Mushroom            | food | -1 | friend
        Mushroom Normie Poison       | 92  | Mushroom            | food | -1 | friend
        Napberry                     | 93  | Berry               | food | -1 | friend
        NestEgg                      | 94  |                     |      | -1 |
        NestEgg_Raven                | 95  |                     |      | -1 |
        PandorasBox                  | 96  | Mystical            |      | -1 | friend
        Parachute                    | 97  |                     |      | -1 |
        Parasol                      | 98  |                     |      | -1 |
        Passport                     | 99  |                     |      | -1 |
        Pepper Berry                 | 100 | Berry               | food | -1 | friend
        Pirate Compass               | 101 |                     |      | -1 |
        PortableStovetopItem         | 102 |                     |      | -1 |
        Prickleberry_Gold            | 103 | Berry               | food | -1 | friend
        Prickleberry_Red             | 104 | Berry               | food | -1 | friend
        RescueHook                   | 105 |                     |      | 3  | hook
        RescueHook_Infinite          | 106 |                     |      | -1 | hook
        RitualDagger                 | 107 | Mystical            |      | -1 |
        Rocketpack                   | 108 |                     |      | -1 |
        RopeShooter                  | 109 |                     |      | 3  |
        RopeShooterAnti              | 110 | Mystical            |      | 3  |
        RopeSpool                    | 111 |                     |      | -1 |
        Scorpion                     | 112 |                     |      | -1 |
        ScoutCannonItem              | 113 |                     |      | -1 |
        ScoutCookies                 | 114 | PackagedFood        | food | -1 | friend
        ScoutCookies_Vanilla         | 115 | PackagedFood        | food | -1 | friend
        ScoutEffigy                  | 116 | Mystical            |      | -1 |
        ScoutsHonor                  | 117 |                     |      | -1 |
        ShelfShroom                  | 118 |                     |      | -1 |
        Shroomberry_Blue             | 119 | Mushroom            | food | -1 | friend
        Shroomberry_Green            | 120 | Mushroom            | food | -1 | friend
        Shroomberry_Purple           | 121 | Mushroom            | food | -1 | friend
        Shroomberry_Red              | 122 | Mushroom            | food | -1 | friend
        Shroomberry_Yellow           | 123 | Mushroom            | food | -1 | friend
        Sports Drink                 | 124 | PackagedFood        | food | -1 | friend
        Stone                        | 125 |                     |      | -1 |
        Strange Gem                  | 126 |                     |      | -1 |
        Sunscreen                    | 127 |                     |      | 4  | reduceuses
        Torch                        | 128 |                     |      | -1 |
        TrailMix                     | 129 | PackagedFood        | food | -1 | friend
        WarpFungus                   | 130 |                     |      | -1 |
        Winterberry Orange           | 131 | Berry               | food | -1 | friend
        Winterberry Yellow           | 132 | Berry               | food | -1 | friend
        GuidebookPage_3_Revival      | 133 |                     |      | -1 |
        AntiSphere                   | -   |                     |      | -1 | antisphere
        Beetle                       | -   |                     |      | -1 | beetle
        Character_Scoutmaster        | -   |                     |      | -1 | scoutmaster
        MushroomZombie               | -   |                     |      | -1 | zombie
        Tornado                      | -   |                     |      | -1 | tornado
        """;
}
