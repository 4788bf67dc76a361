/*
 * Tracks one numbered trailer slot: whether it is unlocked and which trailer prefab it holds,
 * saved under PlayerPrefs keys built from one base key. GarageManager builds each slot with that
 * base key and then calls SaveToPlayerPrefs or LoadFromPlayerPrefs. Loading turns the saved
 * trailer ID back into a prefab through GarageManager.Instance, so that manager's trailer lookup
 * has to be filled before any slot loads.
 */
using ZalvaTor.Core;
using ZalvaTor.Core.Managers;
using ZalvaTor.Props.Vehicles.Cars.AdvancedCar;
using ZalvaTor.Props.Vehicles.Cars.AdvancedCar.Configurating;
using System;
using UnityEngine;

namespace RenviRel.Management.CarManagement
{
    public class TrailerSlot
    {
        private const string ppKeySlotNumber = "SLOTNUMBER";
        private const string ppKeyUnlocked = "UNLOCKED";
        private const string ppKeyTrailerID = "TRAILERID";
        private AdvancedCar trailer;
        /// <summary>
        /// Base key; the other values live under it with a suffix, e.g. base
        /// GARAGE_TRAILERSLOT_ID_2 gives GARAGE_TRAILERSLOT_ID_2_UNLOCKED.
        /// </summary>
        public string PlayerPrefsKey;
        public AdvancedCar Trailer
        {
            get { return trailer; }
            set { SetTrailer(value); }
        }
        public bool IsUnlocked { get; set; }
        public int SlotNumber;
        public string ShopID { get; private set; }

        public TrailerSlot(int slotNumber, string PlayerPrefsKey)
        {
            this.SlotNumber = slotNumber;
            this.PlayerPrefsKey = PlayerPrefsKey;
            // Slot 3 gets ShopID TRAILERSLOT3.
            ShopID = "TRAILERSLOT" + slotNumber;
        }

        public void SaveToPlayerPrefs()
        {
            // We really only need to store if it's unlocked but it might be useful to have the other data too.
            PlayerPrefs.SetInt(PlayerPrefsKey, 1);
            // The base key written above is the marker LoadFromPlayerPrefs checks for; the unlock
            // state is stored as 1 or 0.
            PlayerPrefs.SetInt(GetPPKeyIsUnlocked(), IsUnlocked ? 1 : 0);

            // Without a trailer the ID saved earlier is deleted, so loading leaves the slot empty.
            if (Trailer != null)
            {
                PlayerPrefs.SetString(GetPPKeyTrailerID(), Trailer.ID);
            }
            else
            {
                PlayerPrefs.DeleteKey(GetPPKeyTrailerID());
            }
        }

        public void LoadFromPlayerPrefs()
        {
            bool hasData = PlayerPrefs.HasKey(PlayerPrefsKey);
            // A slot that was never saved keeps its current values and nothing is loaded.
            if (!hasData)
            {
                Debug.LogWarning("Trying to load TrailerSlot with key " + PlayerPrefsKey + " but no TrailerSlot was found.");
                return;
            }

            GarageManager garageManager = GarageManager.Instance;
            IsUnlocked = PlayerPrefs.GetInt(GetPPKeyIsUnlocked()) == 1;
            string trailerID = PlayerPrefs.GetString(GetPPKeyTrailerID());
            // Assigns the field directly rather than going through SetTrailer; a saved ID that is
            // not in the trailer database gives null, plus a warning from the lookup.
            trailer = garageManager.GetTrailerPrefabByID(trailerID);
        }

        public void Clear()
        {
            trailer = null;
        }

        public void SetTrailer(AdvancedCar trailer)
        {
            Clear();
            this.trailer = trailer;
        }

        private string GetPPKeySlotNumber()
        {
            return GetPPKey(ppKeySlotNumber);
        }
        private string GetPPKeyTrailerID()
        {
            return GetPPKey(ppKeyTrailerID);
        }
        private string GetPPKeyIsUnlocked()
        {
            return GetPPKey(ppKeyUnlocked);
        }

        private string GetPPKey(string segment)
        {
            return PlayerPrefsKey + "_" + segment;
        } 

        public override string ToString()
        {
            return String.Format("[TrailerSlot] Trailer: {0}", (Trailer != null ? Trailer.name : "null"));
        }
    }
}
