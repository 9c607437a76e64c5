/*
 * Describes one entry of the lobby strip: its type, its prefab and, for slots, the package and
 * info wrapped in a SlotItem. The scroller spawns a pooled object from Prefab and assigns it to
 * ConcreteGameObject, whose setter wires the matching component for the type. Disable returns the
 * object to the pool and unwires it. Slot and SpecialDealLobbyItem return null unless Type
 * matches, which lets callers filter a mixed list by testing those properties.
 */
using System;
using Assets.Scripts.Model;
using Assets.Scripts.View;
using Assets.Dranolio.PanObjectPool;

namespace View
{
    public class LobbyItem
    {
        public LobbyItemType Type;
        public UnityEngine.GameObject Prefab;
        public SlotPackage Package;
        public SlotItemInfo ItemInfo;

        SlotItem _slotItem;
        SpecialDealLobbyItem _specialDealLobbyItem;

        /// <summary>
        /// No SlotItem is created here, so this constructor serves non-slot entries such as the
        /// wheel item the scroller inserts.
        /// </summary>
        public LobbyItem(LobbyItemType type, UnityEngine.GameObject prefab)
        {
            Type = type;
            Prefab = prefab;
        }

        public LobbyItem(UnityEngine.GameObject prefab, LobbyItemType type = LobbyItemType.Slot, SlotItemInfo itemInfo = null, SlotPackage package = null)
        {
            // Fields are stored and the SlotItem built only when the type is Slot; other types go
            // through the first constructor.
            if (type == LobbyItemType.Slot)
            {
                Type = type;
                Prefab = prefab;
                ItemInfo = itemInfo;
                Package = package;

                _slotItem = new SlotItem(Package, ItemInfo);
            }
        }

        public SlotItem Slot
        {
            get
            {
                return Type == LobbyItemType.Slot ? _slotItem : null;
            }
        }

        public SpecialDealLobbyItem SpecialDealLobbyItem
        {
            get
            {
                // Stays null until a spawned object has been assigned, because only the
                // ConcreteGameObject setter fills _specialDealLobbyItem.
                return Type == LobbyItemType.SpecialDeal ? _specialDealLobbyItem : null;
            }
        }

        UnityEngine.GameObject _concreteGameObject;
        public UnityEngine.GameObject ConcreteGameObject
        {
            get
            {
                return _concreteGameObject;
            }
            set
            {
                // The assigned object must carry the component for its type. Wof and Welcome tiles
                // need no wiring.
                _concreteGameObject = value;

                switch (Type)
                {
                    case LobbyItemType.Slot:
                        SlotItemUI slotItemUI = _concreteGameObject.GetComponent<SlotItemUI>();
                        // SlotItem and SlotItemUI are linked both ways before SetProperties fills
                        // the UI, and the component is enabled last.
                        _slotItem.SlotUI = slotItemUI;
                        slotItemUI.SlotItem = _slotItem;
                        slotItemUI.SlotItem.SetProperties();
                        slotItemUI.enabled = true; 
                        break;
                    
                    case LobbyItemType.Wof:
                        break;
                    
                    case LobbyItemType.Welcome:
                        break;

                    case LobbyItemType.SpecialDeal:
                        _specialDealLobbyItem = _concreteGameObject.GetComponent<SpecialDealLobbyItem>();
                        _specialDealLobbyItem.Initialize();
                        break;
                }
            }
        }
        
        public void Disable()
        {
            // The field is cleared so the scroller's ConcreteGameObject != null checks treat this
            // item as off-screen.
            _concreteGameObject.Recycle();
            _concreteGameObject = null;

            switch (Type)
            {
                case LobbyItemType.Slot:
                    // The recycled UI is disabled and unlinked so it no longer reflects this
                    // SlotItem when the pool hands it to another entry.
                    _slotItem.SlotUI.enabled = false;
                    _slotItem.SlotUI = null;
                    break;
                
                case LobbyItemType.Wof:
                    break;
                
                case LobbyItemType.Welcome:
                    break;
                
                case LobbyItemType.SpecialDeal:
                    break;
            }
        }
    }
    
}
