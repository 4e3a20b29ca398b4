/*
 * Accumulates product counts per type and pays them out as one animated reward, and separately
 * holds counts awaiting confirmation. Add merges amounts with ProductCount's + operator.
 * AnimateCollect builds a Reward from the bank, animates it from screen centre and empties the
 * bank. KeepUntilConfirm and Confirm add to and subtract from a pending entry, which is dropped
 * once its count falls to zero or below. RestoreUnconfirmed passes the remaining entries to
 * ConfirmAwait.Collect and clears them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ProductBank {
    public const float TIME_INTERVAL = 1f;

    private Dictionary<Type, ProductCount> _bank = new Dictionary<Type, ProductCount>();
    private Dictionary<Type, ConfirmAwait> _confirmationMap = new Dictionary<Type, ConfirmAwait>();

    public void Add(ProductCount pc) {
        Add(pc, _bank);
    }

    private void Add(ProductCount pc, Dictionary<Type, ProductCount> dict) {
        if (dict.ContainsKey(pc.type)) {
            dict[pc.type] += pc;
        } else {
            dict[pc.type] = pc;
        }
    }

    public int GetCount(Type type) {
        int count = 0;
        if (_bank.ContainsKey(type)) {
            count = _bank[type].count;
        }
        return count;
    }

    public void AnimateCollect() {
        Reward reward = new Reward(_bank.Values);
        UIController.hudItemAnimator.AnimateReward(reward, new Vector3(Screen.width / 2, Screen.height / 2 ), false, OnCollectAnimationShown);
        _bank.Clear();
    }

    public void KeepUntilConfirm(ProductCount pc) {
        if (_confirmationMap.ContainsKey(pc.type)) {
            // Later additions merge into the existing entry and keep its first timestamp.
            _confirmationMap[pc.type].pc += pc;
        } else {
            _confirmationMap[pc.type] = new ConfirmAwait(pc);
        }
    }

    public void Confirm(ProductCount pc) {
        if (_confirmationMap.ContainsKey(pc.type)) {
            var ca = _confirmationMap[pc.type];
            ca.pc -= pc;
            if (ca.pc.count <= 0) {
                _confirmationMap.Remove(pc.type);
            }
        }
    }

    public void RestoreUnconfirmed() {
        foreach(var ca in _confirmationMap.Values) {
            ca.Collect();
        }
        _confirmationMap.Clear();
    }

    public void ResetUnconfirmed() {
        _confirmationMap.Clear();
    }

    private void OnCollectAnimationShown(ProductCount pc, Vector3 position) {
        ToastMessage.Create(string.Format("+{0}", pc.count), (t) => {
            t.fontSize = 12;
            t.Show(position);
        });
    }

    class ConfirmAwait {
        public ProductCount pc;
        public DateTime timestamp;

        public ConfirmAwait(ProductCount pc) {
            this.pc = pc;
            this.timestamp = Utils.CurrentTime();
        }

        public void Collect() {
            // Only entries held at least TIME_INTERVAL seconds are collected; younger ones are
            // dropped when RestoreUnconfirmed clears the map.
            if ((Utils.CurrentTime() - timestamp).TotalSeconds >= TIME_INTERVAL) {
                pc.product.Collect(pc.count);
            }
        }
    }
}
