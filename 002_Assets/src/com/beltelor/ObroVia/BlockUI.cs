/*
 * Describes a request to block the UI, carrying only whether a spinner should show. Requests
 * combine with +, and equality, hashing and the standalone comparer all look at that one flag. Two
 * BlockUI values are therefore equal exactly when their showSpinner values match.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;

namespace com.beltelor.ObroVia {
    public struct BlockUI : IEquatable<BlockUI> {
        public readonly bool showSpinner;

        public BlockUI(bool showSpinner) {
            this.showSpinner = showSpinner;
        }

        public override string ToString() {
            return $"{nameof(BlockUI)}[" +
                   $"{nameof(showSpinner)}: {showSpinner}" +
                   "]";
        }

        /// <summary>
        /// Merging is a logical OR: false + true gives showSpinner true, and only false + false
        /// stays false. It is commutative, and new BlockUI(false) leaves any value unchanged.
        /// </summary>
        public static BlockUI operator +(BlockUI a, BlockUI b) =>
            new BlockUI(a.showSpinner || b.showSpinner);

        public bool Equals(BlockUI other) {
            return showSpinner == other.showSpinner;
        }

        /// <summary>
        /// Null or a boxed value of another type gives false; a boxed BlockUI is unboxed and
        /// compared by its flag.
        /// </summary>
        public override bool Equals(object obj) {
            if (ReferenceEquals(null, obj)) return false;
            return obj is BlockUI && Equals((BlockUI) obj);
        }

        public override int GetHashCode() {
            return showSpinner.GetHashCode();
        }

        public static bool operator ==(BlockUI left, BlockUI right) {
            return left.Equals(right);
        }

        public static bool operator !=(BlockUI left, BlockUI right) {
            return !left.Equals(right);
        }

        /// <summary>
        /// Gives the same results as the struct's own Equals and GetHashCode, packaged as an
        /// IEqualityComparer for collections.
        /// </summary>
        sealed class ShowSpinnerEqualityComparer : IEqualityComparer<BlockUI> {
            public bool Equals(BlockUI x, BlockUI y) {
                return x.showSpinner == y.showSpinner;
            }

            public int GetHashCode(BlockUI obj) {
                return obj.showSpinner.GetHashCode();
            }
        }
        
        /// <summary>
        /// The comparer holds no state, so one instance serves every caller.
        /// </summary>
        static readonly IEqualityComparer<BlockUI> ShowSpinnerComparerInstance = new ShowSpinnerEqualityComparer();

        public static IEqualityComparer<BlockUI> showSpinnerComparer => ShowSpinnerComparerInstance;
    }
}
