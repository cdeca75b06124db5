// Stand-in for Google Mobile Ads (Android.Gms.Ads): no ad service. LoadAd writes the request to the console
// and shows no ad.
using System;
using Android.Content;
using Android.Views;

namespace Android.Gms.Ads
{
    /// <summary>
    /// Only Banner exists as a size; requests carry nothing; AdView just holds unit and size for
    /// LoadAd to print.
    /// </summary>
    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize("BANNER 320x50");

        private readonly string _name;

        private AdSize(string name)
        {
            _name = name;
        }

        public override string ToString()
        {
            return _name;
        }
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class AdView : View
    {
        public AdView(Context context) : base(context)
        {
        }

        public string AdUnitId { get; set; }

        public AdSize AdSize { get; set; }

        public void LoadAd(AdRequest request)
        {
            Console.WriteLine("ad request: " + AdUnitId + ", " + AdSize + " (no ad service here)");
        }
    }
}
