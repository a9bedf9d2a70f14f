/*
 * Plain data types for shop details read from and written to XML. ShopInfo keeps the shops in a
 * SortedDictionary keyed by ShopCode, so they come out ordered by code.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;
using System.Xml.Serialization;
using System.Reflection;

namespace RakutenWatcher
{
    [Serializable, Obfuscation(StripAfterObfuscation = false)]
    public class Shop
    {
        [XmlAttribute]
        public string ShopCode;

        [XmlAttribute]
        public string ShopName;

        [XmlAttribute]
        public string ShopUrl;

        [XmlAttribute]
        public string ShopBid;

        [XmlAttribute]
        public string QuickOrder;

        public string[] Payment;

        public string[] Delivery;

        public Note[] Notes;
    }

    [Serializable, Obfuscation(StripAfterObfuscation = false)]
    public class Note
    {
        [XmlAttribute]
        public string Name;

        [XmlAttribute]
        public string Label;

        /// <summary>
        /// The note's value is the element's text content, not an attribute.
        /// </summary>
        [XmlText]
        public string Value;
    }

    [Serializable, Obfuscation(StripAfterObfuscation = false)]
    public class ShopInfo
    {
        public Shop[] Shops
        {
            get
            {
                // With no shops the property reads as null, so XML output omits the element.
                if (m_Shop.Values.Count == 0)
                {
                    return null;
                }
                Shop[] array = new Shop[m_Shop.Values.Count];
                int index = 0;
                foreach (Shop shop in m_Shop.Values)
                {
                    array[index] = shop;
                    index++;
                }
                return array;
            }
            set
            {
                // Assigning replaces all shops. Add throws on a duplicate or null ShopCode, and
                // the shops added before that one stay in place.
                m_Shop.Clear();
                if (value == null)
                {
                    return;
                }
                foreach (Shop shop in value)
                {
                    m_Shop.Add(shop.ShopCode, shop);
                }
            }
        }
        private SortedDictionary<string, Shop> m_Shop = new SortedDictionary<string, Shop>();

        [Obfuscation(Exclude = false, StripAfterObfuscation = false)]
        public void AddShop(Shop shop)
        {
            // A shop without a code is skipped, but a code that is already present still makes Add
            // throw.
            if (shop.ShopCode == null)
            {
                return;
            }
            m_Shop.Add(shop.ShopCode, shop);
        }

        [Obfuscation(Exclude = false, StripAfterObfuscation = false)]
        public Shop FindShop(string shopCode)
        {
            if (shopCode == null)
            {
                return null;
            }
            Shop shop = new Shop();
            // TryGetValue overwrites shop and sets it to null when the code is absent.
            if (m_Shop.TryGetValue(shopCode, out shop))
            {
                return shop;
            }
            else
            {
                return null;
            }
        }
    }

    [Obfuscation(StripAfterObfuscation = false)]
    public class Address
    {
    }

}
