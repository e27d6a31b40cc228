/*
 * Holds one photo-to-GPS match row as a DependencyObject, so list views can bind to its asset,
 * position, point time, point name and tick state. These values live in registered dependency
 * properties, which can only be read on the thread that created the row; getObject runs such a
 * read as a task on a given scheduler, letting pool-thread code fetch them from the UI thread. The
 * source file path and the created tag ID are plain fields without that restriction.
 */
using System;
using System.Windows;
using System.Threading.Tasks;
namespace Days.ClientApplication
{
  public class GpxLinkResult : DependencyObject
  {

    /// <summary>
    /// The registered names match the CLR wrappers below, as WPF bindings to these properties
    /// expect.
    /// </summary>
    internal static readonly DependencyProperty imageAssetProperty =
      DependencyProperty.Register("imageAsset", typeof(Days.LrdImageItem.ImageFile),
      typeof(GpxLinkResult));

    internal static readonly DependencyProperty latitudeProperty =
      DependencyProperty.Register("latitude", typeof(double),
      typeof(GpxLinkResult));

    internal static readonly DependencyProperty longitudeProperty =
      DependencyProperty.Register("longitude", typeof(double),
      typeof(GpxLinkResult));

    private static readonly DependencyProperty gpxDateProperty =
      DependencyProperty.Register("gpxDate", typeof(DateTime),
      typeof(GpxLinkResult));

    private static readonly DependencyProperty nameProperty =
      DependencyProperty.Register("name", typeof(string),
      typeof(GpxLinkResult));

    internal static readonly DependencyProperty IsCheckBoxProperty =
      DependencyProperty.Register("IsCheckBox", typeof(bool),
      typeof(GpxLinkResult));



    public string filePath = null;
    public GarsavelTagID? newTagID = null;
    public Days.LrdImageItem.ImageFile imageAsset
    {
      get { return (Days.LrdImageItem.ImageFile)this.GetValue(imageAssetProperty); }
      set { this.SetValue(imageAssetProperty, value); }
    }

    public double latitude
    {
      get { return (double)this.GetValue(latitudeProperty); }
      set { this.SetValue(latitudeProperty, value); }
    }

    public double longitude
    {
      get { return (double)this.GetValue(longitudeProperty); }
      set { this.SetValue(longitudeProperty, value); }
    }

    public DateTime gpxDate
    {
      get { return (DateTime)this.GetValue(gpxDateProperty); }
      set { this.SetValue(gpxDateProperty, value); }
    }

    public string name
    {
      get { return (string)this.GetValue(nameProperty); }
      set { this.SetValue(nameProperty, value); }
    }

    public bool IsCheckBox
    {
      get { return (bool)this.GetValue(IsCheckBoxProperty); }
      set { this.SetValue(IsCheckBoxProperty, value); }
    }

    /// <summary>
    /// Passing the UI scheduler makes GetValue run on the thread that owns the row; the property
    /// travels as the task state.
    /// </summary>
    public async Task<object> getObject(DependencyProperty prop,
      TaskScheduler ts)
    {
      return await Task.Factory.StartNew((arg) =>
       {
         return GetValue(arg as DependencyProperty);
       }, prop,
       System.Threading.CancellationToken.None,
       TaskCreationOptions.None,
       ts);

    }

    /// <summary>
    /// Every wrapper is set explicitly, so a new row reads as unticked at 0, 0 with an empty name
    /// and file path.
    /// </summary>
    public GpxLinkResult()
    {
      this.latitude = 0;
      this.longitude = 0;
      gpxDate = new DateTime();
      name = string.Empty;
      IsCheckBox = false;
      filePath = string.Empty;
      newTagID = null;
    }

  }

  
}
