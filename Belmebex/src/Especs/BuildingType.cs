/*
 * Lists the building categories a specification can be tagged with, and each member's Description
 * attribute gives its display label. Members have implicit values counted from zero in declaration
 * order, so Undefined is 0 and Workshop is 34.
 */
namespace Belmebex.Especs {
    public enum BuildingType {
        /// <summary>
        /// Undefined comes first, so default(BuildingType), an unset field or a stored zero all map
        /// to it. Its description is empty, so it shows as blank text.
        /// </summary>
        [System.ComponentModel.Description( "")] Undefined,
        /// <summary>
        /// NotListed, value 1, is a separate member from Undefined and has visible description
        /// text.
        /// </summary>
        [System.ComponentModel.Description( "Not Listed")] NotListed,
        [System.ComponentModel.Description( "Automative Facility")] AutomotiveFacility,
        [System.ComponentModel.Description( "Convention Center")] ConventionCenter,
        [System.ComponentModel.Description( "Courthouse")] Courthouse,
        [System.ComponentModel.Description( "Dining Bar Lounge or Leisure")] DiningBarLoungeOrLeisure,
        [System.ComponentModel.Description( "Dining Cafeteria Fast Food")] DiningCafeteriaFastFood,
        [System.ComponentModel.Description( "Dining Family")] DiningFamily,
        [System.ComponentModel.Description( "Dormitory")] Dormitory, 
        [System.ComponentModel.Description( "Exercise Center")] ExerciseCenter,
        [System.ComponentModel.Description( "Fire Station")] FireStation,
        [System.ComponentModel.Description( "Gymnasium")] Gymnasium,
        [System.ComponentModel.Description( "Hospital or Healthcare")] HospitalOrHealthcare,
        [System.ComponentModel.Description( "Hotel")] Hotel,
        [System.ComponentModel.Description( "Library")] Library,
        [System.ComponentModel.Description( "Manufacturing")] Manufacturing,
        [System.ComponentModel.Description( "Motel")] Motel, 
        [System.ComponentModel.Description( "Motion Picture Theatre")] MotionPictureTheatre,
        [System.ComponentModel.Description( "Multi Family")] MultiFamily,
        [System.ComponentModel.Description( "Museum")] Museum,
        [System.ComponentModel.Description( "Office")] Office,
        [System.ComponentModel.Description( "Parking Garage")] ParkingGarage,
        [System.ComponentModel.Description( "Penitentiary")] Penitentiary,
        [System.ComponentModel.Description( "Performing Arts Theater")] PerformingArtsTheater,
        [System.ComponentModel.Description( "Police Station")] PoliceStation,
        [System.ComponentModel.Description( "Post Office")] PostOffice,
        [System.ComponentModel.Description( "Religious Building")] ReligiousBuilding, 
        [System.ComponentModel.Description( "Retail")] Retail,
        [System.ComponentModel.Description( "School or University")] SchoolOrUniversity,
        [System.ComponentModel.Description( "Single Family")] SingleFamily,
        [System.ComponentModel.Description( "Sports Arena")] SportsArena,
        [System.ComponentModel.Description( "Town Hall")] TownHall,
        [System.ComponentModel.Description( "Transportation")] Transportation,
        [System.ComponentModel.Description( "Warehouse")] Warehouse,
        /// <summary>
        /// Workshop is last. Adding a member anywhere but after it changes the integer value of
        /// every member that follows, such as Workshop's current 34.
        /// </summary>
        [System.ComponentModel.Description( "Workshop")] Workshop
    }
}
