/*
 * Holds one saved player placement: an ordering index, a position along three axes and three
 * rotation angles. Each value is stored as a dependency property, so it can be bound and observed
 * through the XAML property system. Each CLR property is a thin wrapper that reads and writes its
 * registered field through GetValue and SetValue, so all state lives in the DependencyObject's
 * property store.
 */
using System.Runtime.CompilerServices;
using Windows.UI.Xaml;

namespace JalmeDor
{
  public class Bookmark : DependencyObject
  {
    /// <summary>
    /// Each registration names the wrapper, its value type and the owner. The PropertyMetadata
    /// default must be boxed as that same type, because an unset property returns the default and
    /// the getter's unboxing cast would throw on a mismatch. That is why the float properties use
    /// 0f rather than 0.
    /// </summary>
    public static readonly DependencyProperty IndexProperty
       = DependencyProperty.Register("Index", typeof(int), typeof(Bookmark), new PropertyMetadata(0));
    /// <summary>
    /// In-levelsequence ordering
    /// </summary>
    public int Index
    {
      get { return (int)GetValue(IndexProperty); }
      set { SetValue(IndexProperty, value); }
    }

    public static readonly DependencyProperty PosXProperty
      = DependencyProperty.Register("PosX", typeof(float), typeof(Bookmark), new PropertyMetadata(0f));
    /// <summary>
    ///  Player Position X; +X is  North (Front)
    /// </summary>
    public float PosX
    {
      get { return (float)GetValue(PosXProperty); }
      set { SetValue(PosXProperty, value); }
    }

    public static readonly DependencyProperty PosYProperty
      = DependencyProperty.Register("PosY", typeof(float), typeof(Bookmark), new PropertyMetadata(0f));
    /// <summary>
    /// Player Position Y; +Y is East (Right) 
    /// </summary>
    public float PosY
    {
      get { return (float)GetValue(PosYProperty); }
      set { SetValue(PosYProperty, value); }
    }

    public static readonly DependencyProperty PosZProperty
       = DependencyProperty.Register("PosZ", typeof(float), typeof(Bookmark), new PropertyMetadata(0f));
    /// <summary>
    /// Player Position Z; +Z is  Up
    /// </summary>
    public float PosZ
    {
      get { return (float)GetValue(PosZProperty); }
      set { SetValue(PosZProperty, value); }
    }

    public static readonly DependencyProperty RollProperty
       = DependencyProperty.Register("Roll", typeof(float), typeof(Bookmark), new PropertyMetadata(0f));
    /// <summary>
    /// Player X Rotation
    /// </summary>
    public float Roll
    {
      get { return (float)GetValue(RollProperty); }
      set { SetValue(RollProperty, value); }
    }

    public static readonly DependencyProperty PitchProperty
       = DependencyProperty.Register("Pitch", typeof(float), typeof(Bookmark), new PropertyMetadata(0f));
    /// <summary>
    /// Player Y Rotation
    /// </summary>
    public float Pitch
    {
      get { return (float)GetValue(PitchProperty); }
      set { SetValue(PitchProperty, value); }
    }

    public static readonly DependencyProperty YawProperty
       = DependencyProperty.Register("Yaw", typeof(float), typeof(Bookmark), new PropertyMetadata(0f));
    /// <summary>
    /// Player Z Rotation
    /// </summary>
    public float Yaw
    {
      get { return (float)GetValue(YawProperty); }
      set { SetValue(YawProperty, value); }
    }

    /// <summary>
    /// Sets only the index; position and rotation keep their registered default of 0 until
    /// assigned.
    /// </summary>
    public Bookmark(int InIndex)
    {
      Index = InIndex;
    }

    /// <summary>
    /// Fills every property in one step, in parameter order: index, X, Y, Z, then roll, pitch and
    /// yaw.
    /// </summary>
    public Bookmark(int InIndex, float PositionX, float PositionY, float PositionZ, float InRoll, float InPitch, float InYaw)
    {
      Index = InIndex;
      PosX = PositionX;
      PosY = PositionY;
      PosZ = PositionZ;
      Roll = InRoll;
      Pitch = InPitch;
      Yaw = InYaw;
    }
  }
}
