// Stand-in for the Spine runtime (namespace Spine): skeleton, slots, skins, attachments and atlas as data, no
// animation maths and no drawing. Both spellings the game uses are here: the runtime's lower-case fields
// (data, slots, attachment, skins) and its properties (Data, Slots, Attachment, Skins).
using System.Collections;
using System.Collections.Generic;

namespace Spine {
  public class ExposedList<T> : IEnumerable<T> {
    public T[] Items = new T[4];
    public int Count;

    public void Add(T item) {
      if (Count == Items.Length) System.Array.Resize(ref Items, Items.Length * 2);
      Items[Count++] = item;
    }

    public void AddRange(IEnumerable<T> items) {
      foreach (var i in items) Add(i);
    }

    public void Clear(bool clearArray = true) {
      if (clearArray) System.Array.Clear(Items, 0, Items.Length);
      Count = 0;
    }

    public T this[int index] { get => Items[index]; set => Items[index] = value; }

    public IEnumerator<T> GetEnumerator() {
      for (var i = 0; i < Count; i++) yield return Items[i];
    }
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
  }

  public class Event {
    public readonly string name;
    public Event(string name) { this.name = name; }
  }

  public abstract class Attachment {
    public string Name { get; }
    protected Attachment(string name) { Name = name; }
  }

  public class RegionAttachment : Attachment {
    public object RendererObject { get; set; }
    public RegionAttachment(string name) : base(name) { }
  }

  public class MeshAttachment : Attachment {
    public object RendererObject { get; set; }
    public MeshAttachment(string name) : base(name) { }
  }

  public class AtlasPage {
    public string name;
    public object rendererObject;
  }

  public class AtlasRegion {
    public string name;
    public AtlasPage page;
    public float u, v, u2, v2;
  }

  public class Atlas {
    public readonly List<AtlasRegion> regions = new List<AtlasRegion>();
    public AtlasRegion FindRegion(string name) => regions.Find(r => r.name == name);
  }

  public class Skin {
    public readonly string name;
    public Skin(string name) { this.name = name; }
    public string Name => name;
  }

  public class SlotData {
    internal string name;
    public SlotData(string name) { this.name = name; }
    public string Name => name;
    /// <summary>The attachment the slot shows in the setup pose, or null.</summary>
    public string AttachmentName { get; set; }
  }

  public class SkeletonData {
    internal ExposedList<Skin> skins = new ExposedList<Skin>();
    internal ExposedList<SlotData> slots = new ExposedList<SlotData>();
    public ExposedList<Skin> Skins => skins;
    public ExposedList<SlotData> Slots => slots;
  }

  public class Slot {
    internal SlotData data;
    internal Attachment attachment;
    internal float r = 1, g = 1, b = 1, a = 1;
    public Slot(SlotData data) { this.data = data; }
    internal float r2, g2, b2;
    // Tints with two colours: the light one is the slot's colour, the dark one its second colour.
    public void Set2Colors(UnityEngine.Color dark, UnityEngine.Color light) {
      r = light.r; g = light.g; b = light.b; a = light.a;
      r2 = dark.r; g2 = dark.g; b2 = dark.b;
    }
    public SlotData Data => data;
    public Attachment Attachment { get => attachment; set => attachment = value; }
    public float R { get => r; set => r = value; }
    public float G { get => g; set => g = value; }
    public float B { get => b; set => b = value; }
    public float A { get => a; set => a = value; }
  }

  // A new skeleton has one slot per slot of its data, in the data's order, each showing its setup pose's attachment.
  public class Skeleton {
    internal SkeletonData data;
    internal ExposedList<Slot> slots = new ExposedList<Slot>();
    internal Skin skin;
    internal float r = 1, g = 1, b = 1, a = 1;

    public Skeleton(SkeletonData data) {
      this.data = data;
      foreach (var sd in data.slots) slots.Add(new Slot(sd) { attachment = sd.AttachmentName == null ? null : new RegionAttachment(sd.AttachmentName) });
    }

    public SkeletonData Data => data;
    public ExposedList<Slot> Slots => slots;
    public Skin Skin => skin;
    public float R { get => r; set => r = value; }
    public float G { get => g; set => g = value; }
    public float B { get => b; set => b = value; }
    public float A { get => a; set => a = value; }

    public Slot FindSlot(string slotName) {
      foreach (var s in slots) if (s.data.name == slotName) return s;
      return null;
    }

    public void SetSkin(Skin newSkin) => skin = newSkin;
  }
}
