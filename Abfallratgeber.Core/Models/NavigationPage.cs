/*
 * Names the pages that navigation can target, numbered 0 to 19 without gaps; None is 0, so an
 * uninitialized value of this type means no target.
 */
namespace Abfallratgeber.Models
{
    public enum NavigationPage
    {
        None = 0,
        Overview = 1,
        WasteCalendar = 2,
        Service = 3,
        Magazine = 4,
        GlassContainers = 5,
        ClothesContainers = 6,
        RecyclingYards = 7,
        ToxicWasteCollectionPlaces = 8,
        TrashbagPoSPlaces = 9,
        Contact = 10,
        DataProtection = 11,
        Imprint = 12,
        MainPage = 13,
        WasteTypeSelectPage = 14,
        AddressDetails = 15,
        AddReminder = 16,
        ServiceDetails = 17,
        Settings = 18,
        Help = 19
    }
}
