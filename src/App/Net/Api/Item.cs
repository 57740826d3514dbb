/*
 * A key paired with an integer value, used for the avatar sprite options.
 */
namespace App.Net.Api {
    public class Item {
        public string Key;
        public int Value;
    }
}
