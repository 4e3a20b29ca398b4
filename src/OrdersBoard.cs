using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The board of truck orders. Each slot holds an order (or none); delivering an order spends its
/// products, pays their sell price in coins and their experience, and sends the delivery truck
/// off. A removed order leaves its slot empty.
/// </summary>
public class OrdersBoard : Building {

    public const int SLOTS_COUNT = 6;

    public class OrderSlot {
        public Order order;

        public bool isEmpty {
            get { return order == null; }
        }
    }

    private List<OrderSlot> _slots = Enumerable.Range(0, SLOTS_COUNT).Select(i => new OrderSlot()).ToList();

    public OrdersBoard() {}

    public override Type GetPanelType() {
        return typeof(BuildingInfoPanel);
    }

    public List<OrderSlot> GetOrderSlots() {
        return _slots;
    }

    /// <summary>
    /// Puts the order in the first empty slot; false when the board is full.
    /// </summary>
    public bool AddOrder(Order order) {
        OrderSlot slot = _slots.FirstOrDefault(s => s.isEmpty);
        if (slot == null) {
            return false;
        }
        slot.order = order;
        return true;
    }

    public bool CanDeliver(OrderSlot slot) {
        return !slot.isEmpty && slot.order.products.All(pc => pc.MissingCount() == 0);
    }

    /// <summary>
    /// Delivers the slot's order when every product is in storage.
    /// </summary>
    public bool Deliver(OrderSlot slot) {
        if (!CanDeliver(slot)) {
            return false;
        }
        Order order = slot.order;
        int coins = 0;
        int experience = 0;
        foreach (ProductCount pc in order.products) {
            pc.Spend();
            coins += pc.product.GetSellPrice() * pc.count;
            experience += pc.product.GetExpPoints() * pc.count;
        }
        Reward reward = new Reward().SetCoins(coins);
        reward.SetExperience(experience);
        reward.Collect();

        slot.order = null;
        DeliveryTruck truck = FindObjectOfType<DeliveryTruck>();
        if (truck != null) {
            truck.Deliver(order);
        }
        Events.Trigger(GameEvent.Type.TRUCK_ORDER_COMPLETED, order);
        return true;
    }

    public void RemoveOrder(OrderSlot slot) {
        Order order = slot.order;
        slot.order = null;
        Events.Trigger(GameEvent.Type.TRUCK_ORDER_REMOVED, order);
    }

    /// <summary>
    /// Building data, then per slot a presence flag and the order, in the order ReadState reads.
    /// </summary>
    public override void WriteState(ES2Writer writer) {
        base.WriteState(writer);
        foreach (OrderSlot slot in _slots) {
            writer.Write(!slot.isEmpty);
            if (!slot.isEmpty) {
                writer.Write(slot.order);
            }
        }
    }

    public override void ReadState(StateReader reader) {
        base.ReadState(reader);
        foreach (OrderSlot slot in _slots) {
            slot.order = reader.Read<bool>() ? reader.Read<Order>() : null;
        }
    }
}
