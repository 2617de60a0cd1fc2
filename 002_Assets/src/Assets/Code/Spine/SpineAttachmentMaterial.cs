/*
 * Extension methods that point a Spine attachment at a material built from a prototype while
 * keeping the original texture. The first call for an attachment records its original atlas region
 * in a static dictionary. Later calls with other prototypes therefore convert from that original
 * region, never from a region that was already converted. Each converted material is requested
 * from a static MaterialCache with the prototype and the original material's instance id, and then
 * receives the original material's main texture.
 */
using System.Collections.Generic;
using Assets.Code.Utils;
using Spine;
using Spine.Unity;
using AtlasPage = Spine.AtlasPage;
using AtlasRegion = Spine.AtlasRegion;

namespace Assets.Code.Spine {
  public static class SpineAttachmentMaterial {
    private static readonly Dictionary<Attachment, AtlasRegion> originalAttachmentRegions = new Dictionary<Attachment, AtlasRegion>();
    private static readonly MaterialCache<int> matCache = new MaterialCache<int>((mat, _) => { });

    public static void attachmentUpdateMaterial(
      this Attachment attachment, UnityEngine.Material materialPrototype
    ) {
      // A null attachment cannot be a Dictionary key, so passing null throws here before
      // attachmentGetAtlasRegion is reached.
      if (!originalAttachmentRegions.ContainsKey(attachment)) {
        originalAttachmentRegions.Add(attachment, attachmentGetAtlasRegion(attachment));
      }
      var originalRegion = originalAttachmentRegions[attachment];
      // Attachments that are neither region nor mesh attachments are recorded with null and left
      // untouched.
      if (originalRegion == null) return;

      attachmentSetAtlasRegion(attachment, convertRegion(originalRegion, materialPrototype));
    }

    public static AtlasRegion convertRegion(
      AtlasRegion originalRegion, UnityEngine.Material materialPrototype
    ) {
      var convertedMaterial = convertMaterial((UnityEngine.Material)originalRegion.page.rendererObject, materialPrototype);
      // The returned region carries only a page whose renderer object is the converted material;
      // its other fields keep their defaults.
      return new AtlasRegion { page = new AtlasPage { rendererObject = convertedMaterial } };
    }

    public static UnityEngine.Material convertMaterial(UnityEngine.Material originalMaterial, UnityEngine.Material materialPrototype) {
      var id = originalMaterial.GetInstanceID();
      var material = matCache.add(materialPrototype, id);
      material.mainTexture = originalMaterial.mainTexture;
      return material;
    }

    static AtlasRegion attachmentGetAtlasRegion(Attachment attachment) {
      if (attachment == null) return null;
      if (attachment is RegionAttachment) {
        var regionAttachment = (RegionAttachment) attachment;
        return (AtlasRegion)regionAttachment.RendererObject;
      } 
      if (attachment is MeshAttachment) {
        var meshAttachment = (MeshAttachment) attachment;
        return (AtlasRegion)meshAttachment.RendererObject;
      } 
      return null;
    }

    static void attachmentSetAtlasRegion(Attachment attachment, AtlasRegion region) {
      if (attachment == null) return;
      if (attachment is RegionAttachment) {
        var regionAttachment = (RegionAttachment) attachment;
        regionAttachment.RendererObject = region;
      } 
      if (attachment is MeshAttachment) {
        var meshAttachment = (MeshAttachment) attachment;
        meshAttachment.RendererObject = region;
      }
    }
  }
}
