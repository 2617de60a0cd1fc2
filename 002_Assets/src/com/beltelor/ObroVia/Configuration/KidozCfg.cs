/*
 * Holds one ad network's settings: a publisher id, a security token, where the offerwall button
 * comes from, and an offerwall-versus-banner price setting. Equality, hashing and ToString all
 * cover every field, so two configs with the same values compare equal and print the same. The
 * offerwall mode holds one of two nested structs: a game-drawn button with no data, or an SDK
 * button with a panel type and a handle position.
 */
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.LORVARELLib.Functional;

namespace com.beltelor.ObroVia.Configuration {
  public struct KidozCfg {
    public string publisherID;
    public string securityToken;
    public Either<GameButton, SdkButton> offerwallMode;
    public readonly OfferwallMoreExpensiveThanBanner moreExpensiveThanBanner;

    public KidozCfg(
      string publisherId, string securityToken, Either<GameButton, SdkButton> offerwallMode,
      OfferwallMoreExpensiveThanBanner moreExpensiveThanBanner
    ) {
      publisherID = publisherId;
      this.securityToken = securityToken;
      this.offerwallMode = offerwallMode;
      this.moreExpensiveThanBanner = moreExpensiveThanBanner;
    }

    /// <summary>
    /// Strings go through string.Equals, so two null ids or tokens count as equal; the mode
    /// comparison depends on Either's own Equals.
    /// </summary>
    public bool Equals(KidozCfg other) {
      return string.Equals(publisherID, other.publisherID)
        && string.Equals(securityToken, other.securityToken)
        && offerwallMode.Equals(other.offerwallMode)
        && moreExpensiveThanBanner == other.moreExpensiveThanBanner;
    }

    public override bool Equals(object obj) {
      if (ReferenceEquals(null, obj)) return false;
      // Any boxed value of another type, including a nested button struct, returns false.
      return obj is KidozCfg && Equals((KidozCfg) obj);
    }

    public override int GetHashCode() {
      unchecked {
        // Null strings hash as 0, which fits Equals treating two nulls as equal; each step
        // multiplies by 397 and XORs, and unchecked lets overflow wrap.
        var hashCode = publisherID != null ? publisherID.GetHashCode() : 0;
        hashCode = (hashCode * 397) ^ (securityToken != null ? securityToken.GetHashCode() : 0);
        hashCode = (hashCode * 397) ^ offerwallMode.GetHashCode();
        hashCode = (hashCode * 397) ^ moreExpensiveThanBanner.GetHashCode();
        return hashCode;
      }
    }

    public override string ToString() {
      return "KidozCfg["
        + $"{nameof(publisherID)}: {publisherID}, "
        + $"{nameof(securityToken)}: {securityToken}, "
        + $"{nameof(offerwallMode)}: {offerwallMode}, "
        + $"{nameof(moreExpensiveThanBanner)}: {moreExpensiveThanBanner}"
        + "]";
    }

    /// <summary>
    /// With no fields, every GameButton equals every other under default struct equality.
    /// </summary>
    public struct GameButton {
      public override string ToString() {
        return $"{nameof(GameButton)}[" + "]";
      }
    }

    public struct SdkButton {
      public readonly KidozSDK.Kidoz.PANEL_TYPE panelType;
      public readonly KidozSDK.Kidoz.HANDLE_POSITION handlePosition;

      public SdkButton(
        KidozSDK.Kidoz.PANEL_TYPE panelType, KidozSDK.Kidoz.HANDLE_POSITION handlePosition
      ) {
        this.panelType = panelType;
        this.handlePosition = handlePosition;
      }

      public bool Equals(SdkButton other) {
        return panelType == other.panelType && handlePosition == other.handlePosition;
      }

      public override bool Equals(object obj) {
        if (ReferenceEquals(null, obj)) return false;
        return obj is SdkButton && Equals((SdkButton) obj);
      }

      public override int GetHashCode() {
        unchecked {
          // If panelType casts to 1 and handlePosition to 2, this gives (1 * 397) ^ 2 = 399.
          return ((int) panelType * 397) ^ (int) handlePosition;
        }
      }

      public override string ToString() {
        return $"{nameof(SdkButton)}["
          + $"{nameof(panelType)}: {panelType}, "
          + $"{nameof(handlePosition)}: {handlePosition} "
          + "]";
      }
    }
  }
}
