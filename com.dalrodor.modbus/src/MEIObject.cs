/*
 * Holds one object parsed from an encapsulated-interface reply: its id, its declared length and
 * its value bytes. It also merges id-keyed dictionaries of such objects gathered from successive
 * replies.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.dalrodor.util;

namespace com.dalrodor.modbus
{
    /*
     * Used only for functional code (43) (Read Encapsulated Interface).
     * This Function Codes has modbus data layout.
     * [Device Id][Function code][MEI] [MEI Type]...[error CHeck-LRC/CRC]
     * MEI Type 13/14:[Read Device ID Code][Conformity Level][More Follows]
     * [Next Object Id][# of objects][Object #1 ID][Obj #1 Len] [Object #1 Value]...
     * [Object Id][Object Length][Value]
     * Ref:Page 17/Section 6.21 www.modbus.org/docs/Modbus_Application_Protocol_V1_1b.pdf
     * 
     */
    public class MEIObject
    {
        private Byte byteObjectId;
        private int iObjectLength;
        private byte[] byteArrObjectValue;

        public MEIObject(byte byteObjectId, int iObjectLength, byte[] byteArrObjectValue)
        {
            this.byteObjectId = byteObjectId;
            this.iObjectLength = iObjectLength;
            this.byteArrObjectValue = byteArrObjectValue;
        }
        public byte GetObjectId()
        {
            return byteObjectId;
        }
        public int GetObjectLength()
        {
            return iObjectLength;
        }
        public byte[] GetObjectValue()
        {
            return byteArrObjectValue;
        }

        /// <summary>
        /// Merges two id-keyed maps by adding to the main map each object from the second whose id
        /// the main map lacks; on a shared id the main map's object is kept. The main map is
        /// changed and returned, and when it is null the second map itself is returned. The second
        /// map is copied into a SortedDictionary so objects are visited in ascending id order; that
        /// copy throws ArgumentNullException if the second map is null while the main one is not.
        /// Example: main {0,1} and second {1,2} give main {0,1,2}, with entry 1 unchanged.
        /// </summary>
        public static IDictionary<byte, MEIObject> GetUnionOfMEIObjectList(
            IDictionary<byte, MEIObject> iobjDictionaryMEIObjectMain,
            IDictionary<byte, MEIObject> iobjDictionaryMEIObjectSecond)
        {
            if (iobjDictionaryMEIObjectMain == null)
            {
                iobjDictionaryMEIObjectMain = iobjDictionaryMEIObjectSecond;
            }
            else
            {
                SortedDictionary<byte, MEIObject> iobjDictionaryMEIObjectSecondTemp = new SortedDictionary<byte, MEIObject>(iobjDictionaryMEIObjectSecond);
                SortedDictionary<byte, MEIObject>.ValueCollection objArrCollectionProcessor = iobjDictionaryMEIObjectSecondTemp.Values;
                MEIObject[] objArrProcessorList = objArrCollectionProcessor.ToArray();
                for (int i = 0; i < objArrProcessorList.Length; i++)
                {
                    // The key comes from the object's own id, not from the second map's key.
                    byte bySlaveId = objArrProcessorList[i].GetObjectId();
                    MEIObject objProcessor = null;
                    iobjDictionaryMEIObjectMain.TryGetValue(bySlaveId, out objProcessor);
                    if (objProcessor == null)
                    {
                        iobjDictionaryMEIObjectMain.Add(bySlaveId, objArrProcessorList[i]);
                    }

                }
            }

            return iobjDictionaryMEIObjectMain;
        }
    }   

}
