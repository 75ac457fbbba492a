/*
 * Plain data for one training video: title, video address, and a thumbnail assigned after loading.
 */
using System;
using Xamarin.Forms;

namespace ObteVan.Models
{
    public class TrainingVideoModel
    {
        public string Title { get; set; }
        public string Uri { get; set; }
        public ImageSource Thumb { get; set; }
    }
}
