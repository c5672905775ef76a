/*
 * Callback types for table parsing; only DTableOnParse takes data, the file bytes and its path.
 */
using UnityEngine;


namespace Com
{
    public delegate void DTableOnPreParse();

    public delegate void DTableOnParse(byte[] fileData, string filePath);

    public delegate void DTableOnPostParse();

    public delegate void DTableOnDelayLoadParse();
}
