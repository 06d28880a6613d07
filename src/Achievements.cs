/*
 * Reports one achievement when its object is enabled. A designer picks a value from the enum in
 * the Inspector, and OnEnable maps that value to the matching method on the assigned
 * SteamStatsAndAchievements component, always passing 1. The choice and the target are both set
 * per object, so many copies of this component can be placed around a scene, each pointing at the
 * same stats component with a different choice.
 */
using UnityEngine;

public class Achievements : MonoBehaviour
{
    /// <summary>
    /// Unity stores this field by the enum's integer value, so adding a new entry anywhere but at
    /// the end shifts the values after it and changes what existing objects have selected.
    /// </summary>
    public enum AchievementEnum
    {
        /// <summary>
        /// none is first, so it is value 0 and is what a newly added component starts with. That
        /// lets an unconfigured object log a message instead of calling anything.
        /// </summary>
        none,
        /// <summary>
        /// Entries are in alphabetical order rather than the order of the switch cases below, so
        /// find a case by name and not by position.
        /// </summary>
        Ants, Babyfood, Baseball, Bat, Binders, Boat, Books, Boss, BSOD,
        Cake, Calendar, Call, Carrot, Cat, Cheese, Clock, CorkBoard, Cowboy,
        Cups, Diary, Dimension, Dishes, Driver, Drum, Duck, Elephant, FoamGun,
        Freedom, Frog, Fuel, Gamma, Glasses, Glider, Guitar, Helmet, Laundry,
        Loafers, Mat, Monkey, Moon, NightLight, Pacifier, Pbj, Piano, Pizza,
        Pluto, Pots, Ring, Robot, Scratch, Shoes, Slippers, Soap, Soccer,
        Soggy, Squirt, Stereo, Sunglasses, Telescope, Toothbrush, Top,
        ToyCar1, ToyCar2, ToyCar3, Trash1, Trash2, Trash3, Trash4,
        Trophies, Unicorn, VCR, ViewMaster
    }
    /// <summary>
    /// Must be assigned for any choice other than none, because each case dereferences it without a
    /// check.
    /// </summary>
    public SteamStatsAndAchievements statsAndAch;
    /// <summary>
    /// Read only in OnEnable. Changing it while the object is already enabled has no effect until
    /// the object is disabled and enabled again.
    /// </summary>
    public AchievementEnum AchievementChoice;

    /// <summary>
    /// Unity calls this on every enable, not just the first. Toggling the object off and on, or
    /// reloading the scene, sends the same call again with 1 each time.
    /// </summary>
    void OnEnable()
    {
        // The switch has no default. A value outside the enum, such as one cast from an integer,
        // matches no case and silently does nothing. Every named entry, none included, has its own
        // case.
        switch (AchievementChoice)
        {
            case AchievementEnum.none:
                // Concatenating gameObject prints its name, so the log shows which object was left
                // unconfigured.
                Debug.Log("No achievement setup on " + gameObject);
                break;
            case AchievementEnum.Freedom:
                // The argument 1 is the same in every case. Whatever the stats component does with
                // it, it is the only input a case supplies.
                statsAndAch.Freedom(1);
                break;
            case AchievementEnum.Top:
                statsAndAch.Top(1);
                break;
            case AchievementEnum.Fuel:
                statsAndAch.Fuel(1);
                break;
            case AchievementEnum.Boss:
                statsAndAch.Boss(1);
                break;
            case AchievementEnum.Driver:
                statsAndAch.Driver(1);
                break;
            // The enum entry and the method name are spelled differently here, so a search for one
            // will not find the other.
            case AchievementEnum.Dimension:
                statsAndAch.Dimention(1);
                break;
            case AchievementEnum.Pacifier:
                statsAndAch.Pacifier(1);
                break;
            case AchievementEnum.Piano:
                statsAndAch.Piano(1);
                break;
            case AchievementEnum.Books:
                statsAndAch.Books(1);
                break;
            case AchievementEnum.Unicorn:
                statsAndAch.Unicorn(1);
                break;
            case AchievementEnum.VCR:
                statsAndAch.VCR(1);
                break;
            // Each of the four trash entries calls its own method, one-to-one, rather than sharing
            // one call with a different number.
            case AchievementEnum.Trash1:
                statsAndAch.Trash1(1);
                break;
            case AchievementEnum.Trash2:
                statsAndAch.Trash2(1);
                break;
            case AchievementEnum.Trash3:
                statsAndAch.Trash3(1);
                break;
            case AchievementEnum.Trash4:
                statsAndAch.Trash4(1);
                break;
            case AchievementEnum.Diary:
                statsAndAch.Diary(1);
                break;
            case AchievementEnum.Guitar:
                statsAndAch.Guitar(1);
                break;
            case AchievementEnum.Drum:
                statsAndAch.Drum(1);
                break;
            case AchievementEnum.Robot:
                statsAndAch.Robot(1);
                break;
            case AchievementEnum.Telescope:
                statsAndAch.Telescope(1);
                break;
            case AchievementEnum.BSOD:
                statsAndAch.BSOD(1);
                break;
            case AchievementEnum.Binders:
                statsAndAch.Binders(1);
                break;
            case AchievementEnum.CorkBoard:
                statsAndAch.CorkBoard(1);
                break;
            case AchievementEnum.Trophies:
                statsAndAch.Trophies(1);
                break;
            case AchievementEnum.Glasses:
                statsAndAch.Glasses(1);
                break;
            case AchievementEnum.Stereo:
                statsAndAch.Stereo(1);
                break;
            case AchievementEnum.Shoes:
                statsAndAch.Shoes(1);
                break;
            case AchievementEnum.Slippers:
                statsAndAch.Slippers(1);
                break;
            case AchievementEnum.Moon:
                statsAndAch.Moon(1);
                break;
            case AchievementEnum.Helmet:
                statsAndAch.Helmet(1);
                break;
            case AchievementEnum.ViewMaster:
                statsAndAch.ViewMaster(1);
                break;
            case AchievementEnum.Elephant:
                statsAndAch.Elephant(1);
                break;
            case AchievementEnum.Monkey:
                statsAndAch.Monkey(1);
                break;
            case AchievementEnum.FoamGun:
                statsAndAch.FoamGun(1);
                break;
            // The toy car entries follow the same pattern as the trash entries: a separate method
            // for each numbered car.
            case AchievementEnum.ToyCar1:
                statsAndAch.ToyCar1(1);
                break;
            case AchievementEnum.ToyCar2:
                statsAndAch.ToyCar2(1);
                break;
            case AchievementEnum.ToyCar3:
                statsAndAch.ToyCar3(1);
                break;
            case AchievementEnum.Soccer:
                statsAndAch.Soccer(1);
                break;
            case AchievementEnum.Gamma:
                statsAndAch.Gamma(1);
                break;
            case AchievementEnum.Glider:
                statsAndAch.Glider(1);
                break;
            case AchievementEnum.Squirt:
                statsAndAch.Squirt(1);
                break;
            case AchievementEnum.Frog:
                statsAndAch.Frog(1);
                break;
            case AchievementEnum.Ants:
                statsAndAch.Ants(1);
                break;
            case AchievementEnum.Cowboy:
                statsAndAch.Cowboy(1);
                break;
            case AchievementEnum.Sunglasses:
                statsAndAch.Sunglasses(1);
                break;
            case AchievementEnum.Loafers:
                statsAndAch.Loafers(1);
                break;
            case AchievementEnum.Ring:
                statsAndAch.Ring(1);
                break;
            case AchievementEnum.Pluto:
                statsAndAch.Pluto(1);
                break;
            case AchievementEnum.Baseball:
                statsAndAch.Baseball(1);
                break;
            case AchievementEnum.Bat:
                statsAndAch.Bat(1);
                break;
            case AchievementEnum.Clock:
                statsAndAch.Clock(1);
                break;
            case AchievementEnum.Soap:
                statsAndAch.Soap(1);
                break;
            case AchievementEnum.Soggy:
                statsAndAch.Soggy(1);
                break;
            case AchievementEnum.Mat:
                statsAndAch.Mat(1);
                break;
            case AchievementEnum.Pizza:
                statsAndAch.Pizza(1);
                break;
            case AchievementEnum.Duck:
                statsAndAch.Duck(1);
                break;
            case AchievementEnum.Boat:
                statsAndAch.Boat(1);
                break;
            case AchievementEnum.Toothbrush:
                statsAndAch.Toothbrush(1);
                break;
            case AchievementEnum.Calendar:
                // Another spelling mismatch between the enum entry and the method it calls.
                // Renaming either side must keep this pairing intact.
                statsAndAch.Calender(1);
                break;
            case AchievementEnum.Laundry:
                statsAndAch.Laundry(1);
                break;
            case AchievementEnum.Cake:
                statsAndAch.Cake(1);
                break;
            case AchievementEnum.Carrot:
                statsAndAch.Carrot(1);
                break;
            case AchievementEnum.Babyfood:
                statsAndAch.Babyfood(1);
                break;
            case AchievementEnum.Dishes:
                statsAndAch.Dishes(1);
                break;
            case AchievementEnum.Call:
                statsAndAch.Call(1);
                break;
            case AchievementEnum.Cups:
                statsAndAch.Cups(1);
                break;
            case AchievementEnum.Cat:
                statsAndAch.Cat(1);
                break;
            case AchievementEnum.Scratch:
                statsAndAch.Scratch(1);
                break;
            case AchievementEnum.Pots:
                statsAndAch.Pots(1);
                break;
            case AchievementEnum.Pbj:
                // The method name differs from the enum entry only in letter case.
                statsAndAch.PBJ(1);
                break;
            case AchievementEnum.Cheese:
                statsAndAch.Cheese(1);
                break;
            case AchievementEnum.NightLight:
                // The casing differs here too, with the enum entry capitalizing the L and the
                // method not. This is the last case, so every enum entry has now been mapped.
                statsAndAch.Nightlight(1);
                break;
        }
    }
}
