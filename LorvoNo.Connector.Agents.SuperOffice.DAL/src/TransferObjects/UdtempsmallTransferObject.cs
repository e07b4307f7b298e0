/*
 * Moves one row between a flat object array and typed fields: an int key, sixty nullable ints,
 * forty strings and ten nullable doubles, 111 values in all. GetObject packs the fields into a new
 * array and turns each null into DBNull.Value. SetObject reads the same positions back, either by
 * unboxing them directly or by passing each one through a caller-supplied type converter. Position
 * is the only link between an array slot and a field, so GetObject and both SetObject branches
 * must list the columns in the same order. The key field is also wrapped in a PrimaryKey whose
 * delegates read and write it, and IPrimaryKeyAccessor works through that wrapper.
 */
using System;
using CalbeNia.DAL;
using CalbeNia.DAL.Exceptions;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects
{
  /// <summary>
  /// This object represents the properties and methods of a Udtempsmall.
  /// This is a transfer object class. It is used for transfering data into and out of
  /// the data repository (e.g. a database).
  /// </summary>
  [System.Serializable]
  [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506")]
  public class UdtempsmallTransferObject : CalbeNia.DAL.Interface.ITransferObject, CalbeNia.DAL.Interface.IPrimaryKeyAccessor
  {
    /// <summary>
    /// The primary key of this transfer object.
    /// </summary>
    protected PrimaryKey _primaryKey;
    
    /// <summary>
    /// Single-column primary key. The constructor's key delegates read and write this field, and it
    /// always occupies index 0 in GetObject and SetObject.
    /// Fields are protected so the Udtempsmall business class can expose them; the transfer
    /// object itself carries data only.
    /// </summary>
    protected int udtempSmallId;
    
    /// <summary>
    /// Despite the name, these sixty fields are 32-bit int?, not long. Values coming in must be
    /// boxed ints, and indexes 1 to 60 carry them in order.
    /// The sixty long fields are typed int?, so a null column stays null here and is not read
    /// back as zero.
    /// </summary>
    protected int? long01;
    /// <summary>
    /// Each int field sits at the array index equal to its two-digit suffix, so long02 is index 2
    /// and long37 would be index 37.
    /// </summary>
    protected int? long02;
    protected int? long03;
    protected int? long04;
    protected int? long05;
    protected int? long06;
    protected int? long07;
    protected int? long08;
    protected int? long09;
    protected int? long10;
    protected int? long11;
    protected int? long12;
    protected int? long13;
    protected int? long14;
    /// <summary>
    /// long15 is array index 15; inserting a field above it would shift every later index unless
    /// GetObject and SetObject are changed to match.
    /// </summary>
    protected int? long15;
    protected int? long16;
    protected int? long17;
    protected int? long18;
    protected int? long19;
    protected int? long20;
    protected int? long21;
    protected int? long22;
    protected int? long23;
    protected int? long24;
    protected int? long25;
    protected int? long26;
    protected int? long27;
    protected int? long28;
    protected int? long29;
    protected int? long30;
    protected int? long31;
    protected int? long32;
    protected int? long33;
    protected int? long34;
    /// <summary>
    /// long35 travels at index 35 in both directions; the suffix-equals-index rule holds through
    /// long60.
    /// </summary>
    protected int? long35;
    protected int? long36;
    protected int? long37;
    protected int? long38;
    protected int? long39;
    protected int? long40;
    protected int? long41;
    protected int? long42;
    protected int? long43;
    protected int? long44;
    protected int? long45;
    protected int? long46;
    protected int? long47;
    protected int? long48;
    protected int? long49;
    protected int? long50;
    protected int? long51;
    protected int? long52;
    protected int? long53;
    protected int? long54;
    protected int? long55;
    protected int? long56;
    protected int? long57;
    protected int? long58;
    protected int? long59;
    /// <summary>
    /// long60 is the last int field at index 60, and index 61 is the first string slot.
    /// </summary>
    protected int? long60;
    /// <summary>
    /// Forty text fields that map to indexes 61 to 100. Null means no value and is sent out as
    /// DBNull.
    /// String fields have no initializer and stay null until set; only GetDefault gives them
    /// empty strings.
    /// </summary>
    protected string string01;
    /// <summary>
    /// String indexes are 60 plus the suffix, so string02 is index 62 and string19 is index 79.
    /// </summary>
    protected string string02;
    protected string string03;
    protected string string04;
    protected string string05;
    protected string string06;
    protected string string07;
    protected string string08;
    protected string string09;
    protected string string10;
    protected string string11;
    protected string string12;
    protected string string13;
    protected string string14;
    protected string string15;
    protected string string16;
    protected string string17;
    protected string string18;
    /// <summary>
    /// string19 maps to index 79 (60 + 19). No length limit or trimming is applied anywhere in this
    /// class.
    /// </summary>
    protected string string19;
    protected string string20;
    protected string string21;
    protected string string22;
    protected string string23;
    protected string string24;
    protected string string25;
    protected string string26;
    protected string string27;
    protected string string28;
    protected string string29;
    protected string string30;
    protected string string31;
    protected string string32;
    protected string string33;
    protected string string34;
    protected string string35;
    protected string string36;
    protected string string37;
    protected string string38;
    protected string string39;
    /// <summary>
    /// string40 is index 100 (60 + 40), the last text slot, and the double block begins right after
    /// it.
    /// </summary>
    protected string string40;
    /// <summary>
    /// Ten nullable double fields that map to indexes 101 to 110, the end of the row.
    /// Double fields are nullable like the long fields, so a missing value stays distinct from
    /// 0.0.
    /// </summary>
    protected double? double01;
    /// <summary>
    /// Double indexes are 100 plus the suffix, so double02 is index 102 and double10 is index 110.
    /// </summary>
    protected double? double02;
    protected double? double03;
    protected double? double04;
    protected double? double05;
    protected double? double06;
    protected double? double07;
    protected double? double08;
    protected double? double09;
    /// <summary>
    /// double10 fills index 110, the final slot, which is why GetObject returns an array of length
    /// 111.
    /// </summary>
    protected double? double10;


    /// <summary>
    /// Constructor
    /// </summary>
    public UdtempsmallTransferObject()
    {
      
      // Compose the complete TO primary key.
      _primaryKey = new PrimaryKey(new PrimaryKeyValue[]
        {
          new PrimaryKeyValue(0,
                              typeof(int),
                               delegate () { return this.udtempSmallId; },
                               delegate (object value) { this.udtempSmallId = (int)value; }
                              )
        });

    }

    #region ITransferObject Members

    /// <summary>
    /// Gets the primary key of this transfer object.
    /// </summary>
    /// <returns>Primary key of the object.</returns>
    PrimaryKey CalbeNia.DAL.Interface.IPrimaryKeyAccessor.GetID()
    {
      // Returns the PrimaryKey instance built in the constructor, not a new one, so the key is
      // tied to this object's udtempSmallId through the getter and setter delegates.
      return _primaryKey;
    }

    /// <summary>
    /// Sets the primary key of this transfer object.
    /// </summary>
    /// <param name="key">New primary key.</param>
    void CalbeNia.DAL.Interface.IPrimaryKeyAccessor.SetID(PrimaryKey key)
    {
      // Writes the new key's values into udtempSmallId through the key bound to it, so GetObject
      // sends them as index 0.
      _primaryKey.Values = key.Values;
    }

    /// <summary>
    /// Returns an object that reflects to values of this transfer object instance.
    /// </summary>
    /// <returns>An object that reflects to values of this transfer object instance.</returns>
    object[] CalbeNia.DAL.Interface.ITransferObject.GetObject()
    {
      
      // Builds a new 111-element array on each call, so a caller can change the array without
      // touching the fields. The key goes first and is never mapped to DBNull because an int
      // cannot be null, so an unset key is sent as 0. For each nullable field, .Value boxes a
      // plain int or double. For example, long05 = 7 becomes boxed int 7 at index 5, and double03
      // = null becomes DBNull.Value at index 103. Strings go out as the same references, and an
      // empty string stays empty rather than becoming DBNull.
      return new object[] {
           udtempSmallId
          , (this.long01 == null) ? DBNull.Value : (object)this.long01.Value
          , (this.long02 == null) ? DBNull.Value : (object)this.long02.Value
          , (this.long03 == null) ? DBNull.Value : (object)this.long03.Value
          , (this.long04 == null) ? DBNull.Value : (object)this.long04.Value
          , (this.long05 == null) ? DBNull.Value : (object)this.long05.Value
          , (this.long06 == null) ? DBNull.Value : (object)this.long06.Value
          , (this.long07 == null) ? DBNull.Value : (object)this.long07.Value
          , (this.long08 == null) ? DBNull.Value : (object)this.long08.Value
          , (this.long09 == null) ? DBNull.Value : (object)this.long09.Value
          , (this.long10 == null) ? DBNull.Value : (object)this.long10.Value
          , (this.long11 == null) ? DBNull.Value : (object)this.long11.Value
          , (this.long12 == null) ? DBNull.Value : (object)this.long12.Value
          , (this.long13 == null) ? DBNull.Value : (object)this.long13.Value
          , (this.long14 == null) ? DBNull.Value : (object)this.long14.Value
          , (this.long15 == null) ? DBNull.Value : (object)this.long15.Value
          , (this.long16 == null) ? DBNull.Value : (object)this.long16.Value
          , (this.long17 == null) ? DBNull.Value : (object)this.long17.Value
          , (this.long18 == null) ? DBNull.Value : (object)this.long18.Value
          , (this.long19 == null) ? DBNull.Value : (object)this.long19.Value
          , (this.long20 == null) ? DBNull.Value : (object)this.long20.Value
          , (this.long21 == null) ? DBNull.Value : (object)this.long21.Value
          , (this.long22 == null) ? DBNull.Value : (object)this.long22.Value
          , (this.long23 == null) ? DBNull.Value : (object)this.long23.Value
          , (this.long24 == null) ? DBNull.Value : (object)this.long24.Value
          , (this.long25 == null) ? DBNull.Value : (object)this.long25.Value
          , (this.long26 == null) ? DBNull.Value : (object)this.long26.Value
          , (this.long27 == null) ? DBNull.Value : (object)this.long27.Value
          , (this.long28 == null) ? DBNull.Value : (object)this.long28.Value
          , (this.long29 == null) ? DBNull.Value : (object)this.long29.Value
          , (this.long30 == null) ? DBNull.Value : (object)this.long30.Value
          , (this.long31 == null) ? DBNull.Value : (object)this.long31.Value
          , (this.long32 == null) ? DBNull.Value : (object)this.long32.Value
          , (this.long33 == null) ? DBNull.Value : (object)this.long33.Value
          , (this.long34 == null) ? DBNull.Value : (object)this.long34.Value
          , (this.long35 == null) ? DBNull.Value : (object)this.long35.Value
          , (this.long36 == null) ? DBNull.Value : (object)this.long36.Value
          , (this.long37 == null) ? DBNull.Value : (object)this.long37.Value
          , (this.long38 == null) ? DBNull.Value : (object)this.long38.Value
          , (this.long39 == null) ? DBNull.Value : (object)this.long39.Value
          , (this.long40 == null) ? DBNull.Value : (object)this.long40.Value
          , (this.long41 == null) ? DBNull.Value : (object)this.long41.Value
          , (this.long42 == null) ? DBNull.Value : (object)this.long42.Value
          , (this.long43 == null) ? DBNull.Value : (object)this.long43.Value
          , (this.long44 == null) ? DBNull.Value : (object)this.long44.Value
          , (this.long45 == null) ? DBNull.Value : (object)this.long45.Value
          , (this.long46 == null) ? DBNull.Value : (object)this.long46.Value
          , (this.long47 == null) ? DBNull.Value : (object)this.long47.Value
          , (this.long48 == null) ? DBNull.Value : (object)this.long48.Value
          , (this.long49 == null) ? DBNull.Value : (object)this.long49.Value
          , (this.long50 == null) ? DBNull.Value : (object)this.long50.Value
          , (this.long51 == null) ? DBNull.Value : (object)this.long51.Value
          , (this.long52 == null) ? DBNull.Value : (object)this.long52.Value
          , (this.long53 == null) ? DBNull.Value : (object)this.long53.Value
          , (this.long54 == null) ? DBNull.Value : (object)this.long54.Value
          , (this.long55 == null) ? DBNull.Value : (object)this.long55.Value
          , (this.long56 == null) ? DBNull.Value : (object)this.long56.Value
          , (this.long57 == null) ? DBNull.Value : (object)this.long57.Value
          , (this.long58 == null) ? DBNull.Value : (object)this.long58.Value
          , (this.long59 == null) ? DBNull.Value : (object)this.long59.Value
          , (this.long60 == null) ? DBNull.Value : (object)this.long60.Value
          , (this.string01 == null) ? DBNull.Value : (object)this.string01
          , (this.string02 == null) ? DBNull.Value : (object)this.string02
          , (this.string03 == null) ? DBNull.Value : (object)this.string03
          , (this.string04 == null) ? DBNull.Value : (object)this.string04
          , (this.string05 == null) ? DBNull.Value : (object)this.string05
          , (this.string06 == null) ? DBNull.Value : (object)this.string06
          , (this.string07 == null) ? DBNull.Value : (object)this.string07
          , (this.string08 == null) ? DBNull.Value : (object)this.string08
          , (this.string09 == null) ? DBNull.Value : (object)this.string09
          , (this.string10 == null) ? DBNull.Value : (object)this.string10
          , (this.string11 == null) ? DBNull.Value : (object)this.string11
          , (this.string12 == null) ? DBNull.Value : (object)this.string12
          , (this.string13 == null) ? DBNull.Value : (object)this.string13
          , (this.string14 == null) ? DBNull.Value : (object)this.string14
          , (this.string15 == null) ? DBNull.Value : (object)this.string15
          , (this.string16 == null) ? DBNull.Value : (object)this.string16
          , (this.string17 == null) ? DBNull.Value : (object)this.string17
          , (this.string18 == null) ? DBNull.Value : (object)this.string18
          , (this.string19 == null) ? DBNull.Value : (object)this.string19
          , (this.string20 == null) ? DBNull.Value : (object)this.string20
          , (this.string21 == null) ? DBNull.Value : (object)this.string21
          , (this.string22 == null) ? DBNull.Value : (object)this.string22
          , (this.string23 == null) ? DBNull.Value : (object)this.string23
          , (this.string24 == null) ? DBNull.Value : (object)this.string24
          , (this.string25 == null) ? DBNull.Value : (object)this.string25
          , (this.string26 == null) ? DBNull.Value : (object)this.string26
          , (this.string27 == null) ? DBNull.Value : (object)this.string27
          , (this.string28 == null) ? DBNull.Value : (object)this.string28
          , (this.string29 == null) ? DBNull.Value : (object)this.string29
          , (this.string30 == null) ? DBNull.Value : (object)this.string30
          , (this.string31 == null) ? DBNull.Value : (object)this.string31
          , (this.string32 == null) ? DBNull.Value : (object)this.string32
          , (this.string33 == null) ? DBNull.Value : (object)this.string33
          , (this.string34 == null) ? DBNull.Value : (object)this.string34
          , (this.string35 == null) ? DBNull.Value : (object)this.string35
          , (this.string36 == null) ? DBNull.Value : (object)this.string36
          , (this.string37 == null) ? DBNull.Value : (object)this.string37
          , (this.string38 == null) ? DBNull.Value : (object)this.string38
          , (this.string39 == null) ? DBNull.Value : (object)this.string39
          , (this.string40 == null) ? DBNull.Value : (object)this.string40
          , (this.double01 == null) ? DBNull.Value : (object)this.double01.Value
          , (this.double02 == null) ? DBNull.Value : (object)this.double02.Value
          , (this.double03 == null) ? DBNull.Value : (object)this.double03.Value
          , (this.double04 == null) ? DBNull.Value : (object)this.double04.Value
          , (this.double05 == null) ? DBNull.Value : (object)this.double05.Value
          , (this.double06 == null) ? DBNull.Value : (object)this.double06.Value
          , (this.double07 == null) ? DBNull.Value : (object)this.double07.Value
          , (this.double08 == null) ? DBNull.Value : (object)this.double08.Value
          , (this.double09 == null) ? DBNull.Value : (object)this.double09.Value
          , (this.double10 == null) ? DBNull.Value : (object)this.double10.Value
      };
      
    }

    /// <summary>
    /// Set all values of this transfer object from the specified values.
    /// </summary>
    /// <param name="typeConverter">Type converter to convert value types for different target systems (e.g. DB vs. CF).</param>
    /// <param name="values">Values to set.</param>
    void CalbeNia.DAL.Interface.ITransferObject.SetObject(CalbeNia.DAL.Interface.IFactoryTypeConverter typeConverter, object[] values)
    {
      
      // A null converter selects direct unboxing, which needs every slot to already hold the exact
      // CLR type or DBNull.Value. Otherwise each value is handed, with its target type, to
      // ConvertSetValue. Both branches read indexes 0 to 110 in the same order, so a new column
      // must be added at the same index here, in the other branch and in GetObject.
      if (typeConverter == null)
      {
        // The unbox needs a boxed int. A boxed long, DBNull.Value or a null reference at index 0
        // throws, and because the key is read first, no field has changed when that happens.
        udtempSmallId = (int)values[0];
        
        // DBNull.Value is a single shared instance, so the reference comparison finds it. Any
        // other value is unboxed to int?, which accepts a boxed int or a null reference.
        long01 = (values[1] == System.DBNull.Value) ? (int?)null : (int?) values[1];
        
        long02 = (values[2] == System.DBNull.Value) ? (int?)null : (int?) values[2];
        
        long03 = (values[3] == System.DBNull.Value) ? (int?)null : (int?) values[3];
        
        long04 = (values[4] == System.DBNull.Value) ? (int?)null : (int?) values[4];
        
        long05 = (values[5] == System.DBNull.Value) ? (int?)null : (int?) values[5];
        
        long06 = (values[6] == System.DBNull.Value) ? (int?)null : (int?) values[6];
        
        long07 = (values[7] == System.DBNull.Value) ? (int?)null : (int?) values[7];
        
        long08 = (values[8] == System.DBNull.Value) ? (int?)null : (int?) values[8];
        
        long09 = (values[9] == System.DBNull.Value) ? (int?)null : (int?) values[9];
        
        // Worked case: a boxed 42 at values[10] gives long10 = 42, DBNull.Value gives null, and a
        // plain null reference also ends up as null through the int? unbox.
        long10 = (values[10] == System.DBNull.Value) ? (int?)null : (int?) values[10];
        
        long11 = (values[11] == System.DBNull.Value) ? (int?)null : (int?) values[11];
        
        long12 = (values[12] == System.DBNull.Value) ? (int?)null : (int?) values[12];
        
        long13 = (values[13] == System.DBNull.Value) ? (int?)null : (int?) values[13];
        
        long14 = (values[14] == System.DBNull.Value) ? (int?)null : (int?) values[14];
        
        long15 = (values[15] == System.DBNull.Value) ? (int?)null : (int?) values[15];
        
        long16 = (values[16] == System.DBNull.Value) ? (int?)null : (int?) values[16];
        
        long17 = (values[17] == System.DBNull.Value) ? (int?)null : (int?) values[17];
        
        long18 = (values[18] == System.DBNull.Value) ? (int?)null : (int?) values[18];
        
        long19 = (values[19] == System.DBNull.Value) ? (int?)null : (int?) values[19];
        
        // A boxed long such as 5L at values[20] throws InvalidCastException, because unboxing
        // needs the exact boxed type. Fields assigned earlier in this method keep their new values
        // after the exception.
        long20 = (values[20] == System.DBNull.Value) ? (int?)null : (int?) values[20];
        
        long21 = (values[21] == System.DBNull.Value) ? (int?)null : (int?) values[21];
        
        long22 = (values[22] == System.DBNull.Value) ? (int?)null : (int?) values[22];
        
        long23 = (values[23] == System.DBNull.Value) ? (int?)null : (int?) values[23];
        
        long24 = (values[24] == System.DBNull.Value) ? (int?)null : (int?) values[24];
        
        long25 = (values[25] == System.DBNull.Value) ? (int?)null : (int?) values[25];
        
        long26 = (values[26] == System.DBNull.Value) ? (int?)null : (int?) values[26];
        
        long27 = (values[27] == System.DBNull.Value) ? (int?)null : (int?) values[27];
        
        long28 = (values[28] == System.DBNull.Value) ? (int?)null : (int?) values[28];
        
        long29 = (values[29] == System.DBNull.Value) ? (int?)null : (int?) values[29];
        
        // A boxed short or byte at index 30 fails the same way as a long; numeric widening does
        // not happen when unboxing from object.
        long30 = (values[30] == System.DBNull.Value) ? (int?)null : (int?) values[30];
        
        long31 = (values[31] == System.DBNull.Value) ? (int?)null : (int?) values[31];
        
        long32 = (values[32] == System.DBNull.Value) ? (int?)null : (int?) values[32];
        
        long33 = (values[33] == System.DBNull.Value) ? (int?)null : (int?) values[33];
        
        long34 = (values[34] == System.DBNull.Value) ? (int?)null : (int?) values[34];
        
        long35 = (values[35] == System.DBNull.Value) ? (int?)null : (int?) values[35];
        
        long36 = (values[36] == System.DBNull.Value) ? (int?)null : (int?) values[36];
        
        long37 = (values[37] == System.DBNull.Value) ? (int?)null : (int?) values[37];
        
        long38 = (values[38] == System.DBNull.Value) ? (int?)null : (int?) values[38];
        
        long39 = (values[39] == System.DBNull.Value) ? (int?)null : (int?) values[39];
        
        // No range check is made, so any int from int.MinValue to int.MaxValue, negatives
        // included, is stored as given.
        long40 = (values[40] == System.DBNull.Value) ? (int?)null : (int?) values[40];
        
        long41 = (values[41] == System.DBNull.Value) ? (int?)null : (int?) values[41];
        
        long42 = (values[42] == System.DBNull.Value) ? (int?)null : (int?) values[42];
        
        long43 = (values[43] == System.DBNull.Value) ? (int?)null : (int?) values[43];
        
        long44 = (values[44] == System.DBNull.Value) ? (int?)null : (int?) values[44];
        
        long45 = (values[45] == System.DBNull.Value) ? (int?)null : (int?) values[45];
        
        long46 = (values[46] == System.DBNull.Value) ? (int?)null : (int?) values[46];
        
        long47 = (values[47] == System.DBNull.Value) ? (int?)null : (int?) values[47];
        
        long48 = (values[48] == System.DBNull.Value) ? (int?)null : (int?) values[48];
        
        long49 = (values[49] == System.DBNull.Value) ? (int?)null : (int?) values[49];
        
        // Index 50 feeds long50; the mapping is still positional, with no column names involved.
        long50 = (values[50] == System.DBNull.Value) ? (int?)null : (int?) values[50];
        
        long51 = (values[51] == System.DBNull.Value) ? (int?)null : (int?) values[51];
        
        long52 = (values[52] == System.DBNull.Value) ? (int?)null : (int?) values[52];
        
        long53 = (values[53] == System.DBNull.Value) ? (int?)null : (int?) values[53];
        
        long54 = (values[54] == System.DBNull.Value) ? (int?)null : (int?) values[54];
        
        long55 = (values[55] == System.DBNull.Value) ? (int?)null : (int?) values[55];
        
        long56 = (values[56] == System.DBNull.Value) ? (int?)null : (int?) values[56];
        
        long57 = (values[57] == System.DBNull.Value) ? (int?)null : (int?) values[57];
        
        long58 = (values[58] == System.DBNull.Value) ? (int?)null : (int?) values[58];
        
        long59 = (values[59] == System.DBNull.Value) ? (int?)null : (int?) values[59];
        
        // long60 is the last int slot. Reading index 60 as a string or index 61 as an int would
        // throw, which keeps a shifted array from loading silently.
        long60 = (values[60] == System.DBNull.Value) ? (int?)null : (int?) values[60];
        
        // String slots start at 61. A non-string object such as a boxed int throws
        // InvalidCastException, and a null reference passes through as null.
        string01 = (values[61] == System.DBNull.Value) ? (string)null : (string) values[61];
        
        string02 = (values[62] == System.DBNull.Value) ? (string)null : (string) values[62];
        
        string03 = (values[63] == System.DBNull.Value) ? (string)null : (string) values[63];
        
        string04 = (values[64] == System.DBNull.Value) ? (string)null : (string) values[64];
        
        string05 = (values[65] == System.DBNull.Value) ? (string)null : (string) values[65];
        
        string06 = (values[66] == System.DBNull.Value) ? (string)null : (string) values[66];
        
        string07 = (values[67] == System.DBNull.Value) ? (string)null : (string) values[67];
        
        string08 = (values[68] == System.DBNull.Value) ? (string)null : (string) values[68];
        
        string09 = (values[69] == System.DBNull.Value) ? (string)null : (string) values[69];
        
        string10 = (values[70] == System.DBNull.Value) ? (string)null : (string) values[70];
        
        // Only DBNull.Value becomes null. An empty string at index 71 stays empty, and GetObject
        // sends it back as an empty string, so the two round-trip differently.
        string11 = (values[71] == System.DBNull.Value) ? (string)null : (string) values[71];
        
        string12 = (values[72] == System.DBNull.Value) ? (string)null : (string) values[72];
        
        string13 = (values[73] == System.DBNull.Value) ? (string)null : (string) values[73];
        
        string14 = (values[74] == System.DBNull.Value) ? (string)null : (string) values[74];
        
        string15 = (values[75] == System.DBNull.Value) ? (string)null : (string) values[75];
        
        string16 = (values[76] == System.DBNull.Value) ? (string)null : (string) values[76];
        
        string17 = (values[77] == System.DBNull.Value) ? (string)null : (string) values[77];
        
        string18 = (values[78] == System.DBNull.Value) ? (string)null : (string) values[78];
        
        string19 = (values[79] == System.DBNull.Value) ? (string)null : (string) values[79];
        
        string20 = (values[80] == System.DBNull.Value) ? (string)null : (string) values[80];
        
        // The reference cast copies nothing; string21 holds the same string instance that was in
        // values[81].
        string21 = (values[81] == System.DBNull.Value) ? (string)null : (string) values[81];
        
        string22 = (values[82] == System.DBNull.Value) ? (string)null : (string) values[82];
        
        string23 = (values[83] == System.DBNull.Value) ? (string)null : (string) values[83];
        
        string24 = (values[84] == System.DBNull.Value) ? (string)null : (string) values[84];
        
        string25 = (values[85] == System.DBNull.Value) ? (string)null : (string) values[85];
        
        string26 = (values[86] == System.DBNull.Value) ? (string)null : (string) values[86];
        
        string27 = (values[87] == System.DBNull.Value) ? (string)null : (string) values[87];
        
        string28 = (values[88] == System.DBNull.Value) ? (string)null : (string) values[88];
        
        string29 = (values[89] == System.DBNull.Value) ? (string)null : (string) values[89];
        
        string30 = (values[90] == System.DBNull.Value) ? (string)null : (string) values[90];
        
        // string31 reads index 91 (60 + 31).
        string31 = (values[91] == System.DBNull.Value) ? (string)null : (string) values[91];
        
        string32 = (values[92] == System.DBNull.Value) ? (string)null : (string) values[92];
        
        string33 = (values[93] == System.DBNull.Value) ? (string)null : (string) values[93];
        
        string34 = (values[94] == System.DBNull.Value) ? (string)null : (string) values[94];
        
        string35 = (values[95] == System.DBNull.Value) ? (string)null : (string) values[95];
        
        string36 = (values[96] == System.DBNull.Value) ? (string)null : (string) values[96];
        
        string37 = (values[97] == System.DBNull.Value) ? (string)null : (string) values[97];
        
        string38 = (values[98] == System.DBNull.Value) ? (string)null : (string) values[98];
        
        string39 = (values[99] == System.DBNull.Value) ? (string)null : (string) values[99];
        
        // Index 100 is the final string; the next read switches to double.
        string40 = (values[100] == System.DBNull.Value) ? (string)null : (string) values[100];
        
        // Double slots start at 101. The unbox needs a boxed double, so a boxed float such as 1.5f
        // or a decimal throws InvalidCastException.
        double01 = (values[101] == System.DBNull.Value) ? (double?)null : (double?) values[101];
        
        double02 = (values[102] == System.DBNull.Value) ? (double?)null : (double?) values[102];
        
        double03 = (values[103] == System.DBNull.Value) ? (double?)null : (double?) values[103];
        
        double04 = (values[104] == System.DBNull.Value) ? (double?)null : (double?) values[104];
        
        double05 = (values[105] == System.DBNull.Value) ? (double?)null : (double?) values[105];
        
        double06 = (values[106] == System.DBNull.Value) ? (double?)null : (double?) values[106];
        
        double07 = (values[107] == System.DBNull.Value) ? (double?)null : (double?) values[107];
        
        double08 = (values[108] == System.DBNull.Value) ? (double?)null : (double?) values[108];
        
        double09 = (values[109] == System.DBNull.Value) ? (double?)null : (double?) values[109];
        
        // Index 110 is the last read. An array shorter than 111 elements throws
        // IndexOutOfRangeException at the first missing index, after all earlier fields have been
        // assigned. NaN and infinities pass through unchanged.
        double10 = (values[110] == System.DBNull.Value) ? (double?)null : (double?) values[110];
        
      }
      else
      {
        // The key is requested as non-nullable int, and casting the returned object to int throws
        // if the converter returns null or a boxed type other than int.
        udtempSmallId = (int)typeConverter.ConvertSetValue(values[0], typeof(int));
        
        // Here no DBNull test is made in this code. Whatever ConvertSetValue returns is cast to
        // int?, which succeeds only for a null reference or a boxed int.
        long01 = (int?)typeConverter.ConvertSetValue(values[1], typeof(int?));
        
        long02 = (int?)typeConverter.ConvertSetValue(values[2], typeof(int?));
        
        long03 = (int?)typeConverter.ConvertSetValue(values[3], typeof(int?));
        
        long04 = (int?)typeConverter.ConvertSetValue(values[4], typeof(int?));
        
        long05 = (int?)typeConverter.ConvertSetValue(values[5], typeof(int?));
        
        long06 = (int?)typeConverter.ConvertSetValue(values[6], typeof(int?));
        
        long07 = (int?)typeConverter.ConvertSetValue(values[7], typeof(int?));
        
        long08 = (int?)typeConverter.ConvertSetValue(values[8], typeof(int?));
        
        long09 = (int?)typeConverter.ConvertSetValue(values[9], typeof(int?));
        
        long10 = (int?)typeConverter.ConvertSetValue(values[10], typeof(int?));
        
        long11 = (int?)typeConverter.ConvertSetValue(values[11], typeof(int?));
        
        long12 = (int?)typeConverter.ConvertSetValue(values[12], typeof(int?));
        
        long13 = (int?)typeConverter.ConvertSetValue(values[13], typeof(int?));
        
        long14 = (int?)typeConverter.ConvertSetValue(values[14], typeof(int?));
        
        long15 = (int?)typeConverter.ConvertSetValue(values[15], typeof(int?));
        
        long16 = (int?)typeConverter.ConvertSetValue(values[16], typeof(int?));
        
        long17 = (int?)typeConverter.ConvertSetValue(values[17], typeof(int?));
        
        long18 = (int?)typeConverter.ConvertSetValue(values[18], typeof(int?));
        
        long19 = (int?)typeConverter.ConvertSetValue(values[19], typeof(int?));
        
        // long20 takes index 20 through the converter, with typeof(int?) as the requested target
        // type.
        long20 = (int?)typeConverter.ConvertSetValue(values[20], typeof(int?));
        
        long21 = (int?)typeConverter.ConvertSetValue(values[21], typeof(int?));
        
        long22 = (int?)typeConverter.ConvertSetValue(values[22], typeof(int?));
        
        long23 = (int?)typeConverter.ConvertSetValue(values[23], typeof(int?));
        
        long24 = (int?)typeConverter.ConvertSetValue(values[24], typeof(int?));
        
        long25 = (int?)typeConverter.ConvertSetValue(values[25], typeof(int?));
        
        long26 = (int?)typeConverter.ConvertSetValue(values[26], typeof(int?));
        
        long27 = (int?)typeConverter.ConvertSetValue(values[27], typeof(int?));
        
        long28 = (int?)typeConverter.ConvertSetValue(values[28], typeof(int?));
        
        long29 = (int?)typeConverter.ConvertSetValue(values[29], typeof(int?));
        
        long30 = (int?)typeConverter.ConvertSetValue(values[30], typeof(int?));
        
        long31 = (int?)typeConverter.ConvertSetValue(values[31], typeof(int?));
        
        long32 = (int?)typeConverter.ConvertSetValue(values[32], typeof(int?));
        
        long33 = (int?)typeConverter.ConvertSetValue(values[33], typeof(int?));
        
        long34 = (int?)typeConverter.ConvertSetValue(values[34], typeof(int?));
        
        long35 = (int?)typeConverter.ConvertSetValue(values[35], typeof(int?));
        
        long36 = (int?)typeConverter.ConvertSetValue(values[36], typeof(int?));
        
        long37 = (int?)typeConverter.ConvertSetValue(values[37], typeof(int?));
        
        long38 = (int?)typeConverter.ConvertSetValue(values[38], typeof(int?));
        
        long39 = (int?)typeConverter.ConvertSetValue(values[39], typeof(int?));
        
        // Order matters in this branch too: an exception from the converter or the cast at index
        // 40 leaves long01 to long39 already overwritten.
        long40 = (int?)typeConverter.ConvertSetValue(values[40], typeof(int?));
        
        long41 = (int?)typeConverter.ConvertSetValue(values[41], typeof(int?));
        
        long42 = (int?)typeConverter.ConvertSetValue(values[42], typeof(int?));
        
        long43 = (int?)typeConverter.ConvertSetValue(values[43], typeof(int?));
        
        long44 = (int?)typeConverter.ConvertSetValue(values[44], typeof(int?));
        
        long45 = (int?)typeConverter.ConvertSetValue(values[45], typeof(int?));
        
        long46 = (int?)typeConverter.ConvertSetValue(values[46], typeof(int?));
        
        long47 = (int?)typeConverter.ConvertSetValue(values[47], typeof(int?));
        
        long48 = (int?)typeConverter.ConvertSetValue(values[48], typeof(int?));
        
        long49 = (int?)typeConverter.ConvertSetValue(values[49], typeof(int?));
        
        long50 = (int?)typeConverter.ConvertSetValue(values[50], typeof(int?));
        
        long51 = (int?)typeConverter.ConvertSetValue(values[51], typeof(int?));
        
        long52 = (int?)typeConverter.ConvertSetValue(values[52], typeof(int?));
        
        long53 = (int?)typeConverter.ConvertSetValue(values[53], typeof(int?));
        
        long54 = (int?)typeConverter.ConvertSetValue(values[54], typeof(int?));
        
        long55 = (int?)typeConverter.ConvertSetValue(values[55], typeof(int?));
        
        long56 = (int?)typeConverter.ConvertSetValue(values[56], typeof(int?));
        
        long57 = (int?)typeConverter.ConvertSetValue(values[57], typeof(int?));
        
        long58 = (int?)typeConverter.ConvertSetValue(values[58], typeof(int?));
        
        long59 = (int?)typeConverter.ConvertSetValue(values[59], typeof(int?));
        
        // long60, index 60, ends the int block in the converted path, mirroring the direct branch.
        long60 = (int?)typeConverter.ConvertSetValue(values[60], typeof(int?));
        
        // Strings are requested as typeof(string). A null result gives a null field, and a
        // non-string result throws on the cast.
        string01 = (string)typeConverter.ConvertSetValue(values[61], typeof(string));
        
        string02 = (string)typeConverter.ConvertSetValue(values[62], typeof(string));
        
        string03 = (string)typeConverter.ConvertSetValue(values[63], typeof(string));
        
        string04 = (string)typeConverter.ConvertSetValue(values[64], typeof(string));
        
        string05 = (string)typeConverter.ConvertSetValue(values[65], typeof(string));
        
        string06 = (string)typeConverter.ConvertSetValue(values[66], typeof(string));
        
        string07 = (string)typeConverter.ConvertSetValue(values[67], typeof(string));
        
        string08 = (string)typeConverter.ConvertSetValue(values[68], typeof(string));
        
        string09 = (string)typeConverter.ConvertSetValue(values[69], typeof(string));
        
        string10 = (string)typeConverter.ConvertSetValue(values[70], typeof(string));
        
        string11 = (string)typeConverter.ConvertSetValue(values[71], typeof(string));
        
        string12 = (string)typeConverter.ConvertSetValue(values[72], typeof(string));
        
        string13 = (string)typeConverter.ConvertSetValue(values[73], typeof(string));
        
        string14 = (string)typeConverter.ConvertSetValue(values[74], typeof(string));
        
        string15 = (string)typeConverter.ConvertSetValue(values[75], typeof(string));
        
        string16 = (string)typeConverter.ConvertSetValue(values[76], typeof(string));
        
        string17 = (string)typeConverter.ConvertSetValue(values[77], typeof(string));
        
        string18 = (string)typeConverter.ConvertSetValue(values[78], typeof(string));
        
        string19 = (string)typeConverter.ConvertSetValue(values[79], typeof(string));
        
        string20 = (string)typeConverter.ConvertSetValue(values[80], typeof(string));
        
        // string21 reads index 81, the same slot the direct branch uses for it.
        string21 = (string)typeConverter.ConvertSetValue(values[81], typeof(string));
        
        string22 = (string)typeConverter.ConvertSetValue(values[82], typeof(string));
        
        string23 = (string)typeConverter.ConvertSetValue(values[83], typeof(string));
        
        string24 = (string)typeConverter.ConvertSetValue(values[84], typeof(string));
        
        string25 = (string)typeConverter.ConvertSetValue(values[85], typeof(string));
        
        string26 = (string)typeConverter.ConvertSetValue(values[86], typeof(string));
        
        string27 = (string)typeConverter.ConvertSetValue(values[87], typeof(string));
        
        string28 = (string)typeConverter.ConvertSetValue(values[88], typeof(string));
        
        string29 = (string)typeConverter.ConvertSetValue(values[89], typeof(string));
        
        string30 = (string)typeConverter.ConvertSetValue(values[90], typeof(string));
        
        string31 = (string)typeConverter.ConvertSetValue(values[91], typeof(string));
        
        string32 = (string)typeConverter.ConvertSetValue(values[92], typeof(string));
        
        string33 = (string)typeConverter.ConvertSetValue(values[93], typeof(string));
        
        string34 = (string)typeConverter.ConvertSetValue(values[94], typeof(string));
        
        string35 = (string)typeConverter.ConvertSetValue(values[95], typeof(string));
        
        string36 = (string)typeConverter.ConvertSetValue(values[96], typeof(string));
        
        string37 = (string)typeConverter.ConvertSetValue(values[97], typeof(string));
        
        string38 = (string)typeConverter.ConvertSetValue(values[98], typeof(string));
        
        string39 = (string)typeConverter.ConvertSetValue(values[99], typeof(string));
        
        // string40, index 100, is the last text value converted.
        string40 = (string)typeConverter.ConvertSetValue(values[100], typeof(string));
        
        // Doubles are requested as typeof(double?), so the cast accepts a null reference or a
        // boxed double and throws for any other returned type.
        double01 = (double?)typeConverter.ConvertSetValue(values[101], typeof(double?));
        
        double02 = (double?)typeConverter.ConvertSetValue(values[102], typeof(double?));
        
        double03 = (double?)typeConverter.ConvertSetValue(values[103], typeof(double?));
        
        double04 = (double?)typeConverter.ConvertSetValue(values[104], typeof(double?));
        
        double05 = (double?)typeConverter.ConvertSetValue(values[105], typeof(double?));
        
        double06 = (double?)typeConverter.ConvertSetValue(values[106], typeof(double?));
        
        double07 = (double?)typeConverter.ConvertSetValue(values[107], typeof(double?));
        
        double08 = (double?)typeConverter.ConvertSetValue(values[108], typeof(double?));
        
        double09 = (double?)typeConverter.ConvertSetValue(values[109], typeof(double?));
        
        // double10 at index 110 completes the row; no later index is read, so any extra elements
        // beyond 110 are ignored.
        double10 = (double?)typeConverter.ConvertSetValue(values[110], typeof(double?));
        
      }
      
    }

    #endregion

  }

}
