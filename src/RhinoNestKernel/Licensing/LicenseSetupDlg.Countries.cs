/*
 * Fills the countryCombo drop-down of the license setup dialog from the program's string table,
 * using a single method that takes no input and returns nothing. The method first empties
 * countryCombo. It then appends 238 ComboItem objects in a fixed order, each holding a shown
 * string and a tag string that StringResources.ReadString returns for a pair of integer keys. The
 * only shared state it touches is the form's countryCombo field, so that field must already refer
 * to a control when the method runs. If it is null, the first statement throws
 * NullReferenceException before any item is built.
 */
#region Using directives

using System.Windows.Forms;
using DevComponents.AdvTree;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using DevComponents.Editors;
using DevComponents.Editors.DateTimeAdv;
using RhinoNestKernel;
using CurveHelpers;

#endregion

namespace RhinoNestKernel.Licensing
{
  /// <summary>
  /// License setup dialog window
  /// </summary>
  public partial class LicenseSetupDlg : System.Windows.Forms.Form
  {        
    /// <summary>
    /// Fills countryCombo with a fixed list of 238 entries. Each entry is a DotNetBar ComboItem
    /// whose Text is the name shown in the drop-down and whose Tag is a second string read from the
    /// same string table. Both strings are looked up each time this method runs, so the list always
    /// reflects the string table as it is at that moment. No data comes from the license library
    /// here. The method takes no input, and its only effects are on the items and text of
    /// countryCombo. It can be called again at any time, because it starts by emptying the control.
    /// </summary>
    private void PopulateCountryCombo()
    {
      // Clearing comes first so that a second call replaces the list instead of appending another
      // 238 entries after the old ones. The typed text is reset too. Otherwise a value left from
      // an earlier selection or from user typing would stay in the edit box after the items it
      // matched were removed, and it would no longer correspond to any entry. After this line the
      // combo holds no items and shows no text until the additions below run.
      countryCombo.Items.Clear(); countryCombo.Text = string.Empty;
      // Every entry follows the same pattern. The Tag key is always the Text key minus five. Here
      // 3879 gives the display text and 3874 gives the tag. The same offset holds on every line
      // down to the last, where 10325 and 10320 pair up. Anyone adding, moving or replacing an
      // entry should keep both keys of a pair together and keep that difference of five. Otherwise
      // a shown name would carry the tag of a different entry. The numbers themselves are only
      // positions in the string table and say nothing about the country.
      ComboItem i1 = new ComboItem(); i1.Text = StringResources.ReadString(3879); i1.Tag = StringResources.ReadString(3874); countryCombo.Items.Add(i1);
      ComboItem i2 = new ComboItem(); i2.Text = StringResources.ReadString(3907); i2.Tag = StringResources.ReadString(3902); countryCombo.Items.Add(i2);
      ComboItem i3 = new ComboItem(); i3.Text = StringResources.ReadString(3927); i3.Tag = StringResources.ReadString(3922); countryCombo.Items.Add(i3);
      ComboItem i4 = new ComboItem(); i4.Text = StringResources.ReadString(3947); i4.Tag = StringResources.ReadString(3942); countryCombo.Items.Add(i4);
      // Each line sets Text and Tag before calling Add, so an item is complete when it enters the
      // collection and the control never holds an entry without its tag. The local i5, like every
      // iN in this method, is used only on its own line; it holds the item between construction
      // and Add and is never read again. Here the text key 3981 sits 34 above the previous text
      // key, 3947.
      ComboItem i5 = new ComboItem(); i5.Text = StringResources.ReadString(3981); i5.Tag = StringResources.ReadString(3976); countryCombo.Items.Add(i5);
      ComboItem i6 = new ComboItem(); i6.Text = StringResources.ReadString(4001); i6.Tag = StringResources.ReadString(3996); countryCombo.Items.Add(i6);
      ComboItem i7 = new ComboItem(); i7.Text = StringResources.ReadString(4019); i7.Tag = StringResources.ReadString(4014); countryCombo.Items.Add(i7);
      ComboItem i8 = new ComboItem(); i8.Text = StringResources.ReadString(4041); i8.Tag = StringResources.ReadString(4036); countryCombo.Items.Add(i8);
      // The gaps between neighbouring key pairs vary from line to line. For example, the step from
      // 4041 to 4067 is 26, and the step from 4067 to 4111 is 44. So the next key cannot be
      // computed from the previous one. Only the difference of five inside each pair is regular.
      ComboItem i9 = new ComboItem(); i9.Text = StringResources.ReadString(4067); i9.Tag = StringResources.ReadString(4062); countryCombo.Items.Add(i9);
      // Each line makes two ReadString calls, text first and tag second, so one full run of the
      // method makes 476 calls, 238 entries times two. Nothing in this method keeps the results
      // between runs, so whatever ReadString costs is paid that many times on every call to
      // PopulateCountryCombo. Each added line adds two more calls. For this entry the calls read
      // 4111 and then 4106.
      ComboItem i10 = new ComboItem(); i10.Text = StringResources.ReadString(4111); i10.Tag = StringResources.ReadString(4106); countryCombo.Items.Add(i10);
      ComboItem i11 = new ComboItem(); i11.Text = StringResources.ReadString(4135); i11.Tag = StringResources.ReadString(4130); countryCombo.Items.Add(i11);
      ComboItem i12 = new ComboItem(); i12.Text = StringResources.ReadString(4155); i12.Tag = StringResources.ReadString(4150); countryCombo.Items.Add(i12);
      ComboItem i13 = new ComboItem(); i13.Text = StringResources.ReadString(4171); i13.Tag = StringResources.ReadString(4166); countryCombo.Items.Add(i13);
      ComboItem i14 = new ComboItem(); i14.Text = StringResources.ReadString(4195); i14.Tag = StringResources.ReadString(4190); countryCombo.Items.Add(i14);
      ComboItem i15 = new ComboItem(); i15.Text = StringResources.ReadString(4215); i15.Tag = StringResources.ReadString(4210); countryCombo.Items.Add(i15);
      ComboItem i16 = new ComboItem(); i16.Text = StringResources.ReadString(4241); i16.Tag = StringResources.ReadString(4236); countryCombo.Items.Add(i16);
      // To find the line that reads a given key, first check its parity. An odd key is a Text key
      // and appears as the first ReadString on its line. An even key is a Tag key, and its Text
      // key is that number plus five. For example, 4256 is even and 4256 + 5 = 4261, the Text key
      // of this line, so 4256 is the tag of entry 17, which sits at index 16.
      ComboItem i17 = new ComboItem(); i17.Text = StringResources.ReadString(4261); i17.Tag = StringResources.ReadString(4256); countryCombo.Items.Add(i17);
      ComboItem i18 = new ComboItem(); i18.Text = StringResources.ReadString(4281); i18.Tag = StringResources.ReadString(4276); countryCombo.Items.Add(i18);
      ComboItem i19 = new ComboItem(); i19.Text = StringResources.ReadString(4307); i19.Tag = StringResources.ReadString(4302); countryCombo.Items.Add(i19);
      ComboItem i20 = new ComboItem(); i20.Text = StringResources.ReadString(4329); i20.Tag = StringResources.ReadString(4324); countryCombo.Items.Add(i20);
      ComboItem i21 = new ComboItem(); i21.Text = StringResources.ReadString(4349); i21.Tag = StringResources.ReadString(4344); countryCombo.Items.Add(i21);
      ComboItem i22 = new ComboItem(); i22.Text = StringResources.ReadString(4369); i22.Tag = StringResources.ReadString(4364); countryCombo.Items.Add(i22);
      // Tracing one line: a new ComboItem is made, Text gets the string for 4387, Tag gets the
      // string for 4382, and Add appends it. Just before this Add the combo holds the 22 items
      // added above, so this item becomes the 23rd, at index 22.
      ComboItem i23 = new ComboItem(); i23.Text = StringResources.ReadString(4387); i23.Tag = StringResources.ReadString(4382); countryCombo.Items.Add(i23);
      ComboItem i24 = new ComboItem(); i24.Text = StringResources.ReadString(4403); i24.Tag = StringResources.ReadString(4398); countryCombo.Items.Add(i24);
      ComboItem i25 = new ComboItem(); i25.Text = StringResources.ReadString(4423); i25.Tag = StringResources.ReadString(4418); countryCombo.Items.Add(i25);
      ComboItem i26 = new ComboItem(); i26.Text = StringResources.ReadString(4441); i26.Tag = StringResources.ReadString(4436); countryCombo.Items.Add(i26);
      ComboItem i27 = new ComboItem(); i27.Text = StringResources.ReadString(4461); i27.Tag = StringResources.ReadString(4456); countryCombo.Items.Add(i27);
      // The pattern stays the same here: 4511 is the display text and 4506 is the tag. As
      // everywhere else, the tag key is five below the text key.
      ComboItem i28 = new ComboItem(); i28.Text = StringResources.ReadString(4511); i28.Tag = StringResources.ReadString(4506); countryCombo.Items.Add(i28);
      ComboItem i29 = new ComboItem(); i29.Text = StringResources.ReadString(4533); i29.Tag = StringResources.ReadString(4528); countryCombo.Items.Add(i29);
      ComboItem i30 = new ComboItem(); i30.Text = StringResources.ReadString(4565); i30.Tag = StringResources.ReadString(4560); countryCombo.Items.Add(i30);
      ComboItem i31 = new ComboItem(); i31.Text = StringResources.ReadString(4583); i31.Tag = StringResources.ReadString(4578); countryCombo.Items.Add(i31);
      // The step from the previous text key, 4583, to 4649 is 66, the largest step between
      // neighbouring text keys anywhere in this list. The same 66 recurs from 5219 to 5285 and
      // from 8981 to 9047. A large step does not mean an entry is missing. Nothing in the method
      // ties the size of a step to anything else, and the item count comes only from the number of
      // Add calls.
      ComboItem i32 = new ComboItem(); i32.Text = StringResources.ReadString(4649); i32.Tag = StringResources.ReadString(4644); countryCombo.Items.Add(i32);
      ComboItem i33 = new ComboItem(); i33.Text = StringResources.ReadString(4689); i33.Tag = StringResources.ReadString(4684); countryCombo.Items.Add(i33);
      ComboItem i34 = new ComboItem(); i34.Text = StringResources.ReadString(4711); i34.Tag = StringResources.ReadString(4706); countryCombo.Items.Add(i34);
      ComboItem i35 = new ComboItem(); i35.Text = StringResources.ReadString(4741); i35.Tag = StringResources.ReadString(4736); countryCombo.Items.Add(i35);
      ComboItem i36 = new ComboItem(); i36.Text = StringResources.ReadString(4761); i36.Tag = StringResources.ReadString(4756); countryCombo.Items.Add(i36);
      ComboItem i37 = new ComboItem(); i37.Text = StringResources.ReadString(4783); i37.Tag = StringResources.ReadString(4778); countryCombo.Items.Add(i37);
      ComboItem i38 = new ComboItem(); i38.Text = StringResources.ReadString(4805); i38.Tag = StringResources.ReadString(4800); countryCombo.Items.Add(i38);
      ComboItem i39 = new ComboItem(); i39.Text = StringResources.ReadString(4823); i39.Tag = StringResources.ReadString(4818); countryCombo.Items.Add(i39);
      ComboItem i40 = new ComboItem(); i40.Text = StringResources.ReadString(4849); i40.Tag = StringResources.ReadString(4844); countryCombo.Items.Add(i40);
      ComboItem i41 = new ComboItem(); i41.Text = StringResources.ReadString(4883); i41.Tag = StringResources.ReadString(4878); countryCombo.Items.Add(i41);
      ComboItem i42 = new ComboItem(); i42.Text = StringResources.ReadString(4937); i42.Tag = StringResources.ReadString(4932); countryCombo.Items.Add(i42);
      // The smallest step between neighbouring text keys in the whole list is 14, as here from
      // 4937 to 4951. That minimum keeps the keys of different entries apart. The next tag key is
      // the next text key minus five, so it is always at least the current text key plus 9; here
      // the tag 4946 is exactly 9 above 4937. As a result, the keys rise strictly from the first
      // line to the last and no key is read by two lines.
      ComboItem i43 = new ComboItem(); i43.Text = StringResources.ReadString(4951); i43.Tag = StringResources.ReadString(4946); countryCombo.Items.Add(i43);
      ComboItem i44 = new ComboItem(); i44.Text = StringResources.ReadString(4967); i44.Tag = StringResources.ReadString(4962); countryCombo.Items.Add(i44);
      ComboItem i45 = new ComboItem(); i45.Text = StringResources.ReadString(4983); i45.Tag = StringResources.ReadString(4978); countryCombo.Items.Add(i45);
      ComboItem i46 = new ComboItem(); i46.Text = StringResources.ReadString(5021); i46.Tag = StringResources.ReadString(5016); countryCombo.Items.Add(i46);
      ComboItem i47 = new ComboItem(); i47.Text = StringResources.ReadString(5073); i47.Tag = StringResources.ReadString(5068); countryCombo.Items.Add(i47);
      ComboItem i48 = new ComboItem(); i48.Text = StringResources.ReadString(5095); i48.Tag = StringResources.ReadString(5090); countryCombo.Items.Add(i48);
      ComboItem i49 = new ComboItem(); i49.Text = StringResources.ReadString(5115); i49.Tag = StringResources.ReadString(5110); countryCombo.Items.Add(i49);
      ComboItem i50 = new ComboItem(); i50.Text = StringResources.ReadString(5131); i50.Tag = StringResources.ReadString(5126); countryCombo.Items.Add(i50);
      // Removing a line from the middle shifts every later entry down by one index. If the i50
      // line above were deleted, this entry would move from index 50 to index 49, and the final
      // entry from 237 to 236. Code that picks an item by a stored index would then land on a
      // different entry. Swapping two lines exchanges their indices in the same way.
      ComboItem i51 = new ComboItem(); i51.Text = StringResources.ReadString(5161); i51.Tag = StringResources.ReadString(5156); countryCombo.Items.Add(i51);
      ComboItem i52 = new ComboItem(); i52.Text = StringResources.ReadString(5187); i52.Tag = StringResources.ReadString(5182); countryCombo.Items.Add(i52);
      ComboItem i53 = new ComboItem(); i53.Text = StringResources.ReadString(5219); i53.Tag = StringResources.ReadString(5214); countryCombo.Items.Add(i53);
      ComboItem i54 = new ComboItem(); i54.Text = StringResources.ReadString(5285); i54.Tag = StringResources.ReadString(5280); countryCombo.Items.Add(i54);
      ComboItem i55 = new ComboItem(); i55.Text = StringResources.ReadString(5299); i55.Tag = StringResources.ReadString(5294); countryCombo.Items.Add(i55);
      ComboItem i56 = new ComboItem(); i56.Text = StringResources.ReadString(5317); i56.Tag = StringResources.ReadString(5312); countryCombo.Items.Add(i56);
      ComboItem i57 = new ComboItem(); i57.Text = StringResources.ReadString(5351); i57.Tag = StringResources.ReadString(5346); countryCombo.Items.Add(i57);
      ComboItem i58 = new ComboItem(); i58.Text = StringResources.ReadString(5371); i58.Tag = StringResources.ReadString(5366); countryCombo.Items.Add(i58);
      // On average, neighbouring text keys are about 27 apart: the span from 3879 to 10325 is
      // 6446, spread over 237 steps. This line's step, from 5371 to 5393, is 22, a little under
      // that average, and its tag 5388 is 17 above the previous text key.
      ComboItem i59 = new ComboItem(); i59.Text = StringResources.ReadString(5393); i59.Tag = StringResources.ReadString(5388); countryCombo.Items.Add(i59);
      // This is entry 60, at index 59. Counting lines from the first Add is the only way to map a
      // key pair to its index. No index is stored with the item itself.
      ComboItem i60 = new ComboItem(); i60.Text = StringResources.ReadString(5415); i60.Tag = StringResources.ReadString(5410); countryCombo.Items.Add(i60);
      ComboItem i61 = new ComboItem(); i61.Text = StringResources.ReadString(5457); i61.Tag = StringResources.ReadString(5452); countryCombo.Items.Add(i61);
      ComboItem i62 = new ComboItem(); i62.Text = StringResources.ReadString(5483); i62.Tag = StringResources.ReadString(5478); countryCombo.Items.Add(i62);
      ComboItem i63 = new ComboItem(); i63.Text = StringResources.ReadString(5503); i63.Tag = StringResources.ReadString(5498); countryCombo.Items.Add(i63);
      ComboItem i64 = new ComboItem(); i64.Text = StringResources.ReadString(5519); i64.Tag = StringResources.ReadString(5514); countryCombo.Items.Add(i64);
      ComboItem i65 = new ComboItem(); i65.Text = StringResources.ReadString(5547); i65.Tag = StringResources.ReadString(5542); countryCombo.Items.Add(i65);
      // Tag takes any object, so what it holds here is the string for 5582, stored as an object.
      // Code that later reads a chosen item's Tag gets that string, not the shown one from 5587,
      // and must cast it to string to use it as text. The two strings come from different keys, so
      // they match only if the table happens to hold the same text under both.
      ComboItem i66 = new ComboItem(); i66.Text = StringResources.ReadString(5587); i66.Tag = StringResources.ReadString(5582); countryCombo.Items.Add(i66);
      ComboItem i67 = new ComboItem(); i67.Text = StringResources.ReadString(5607); i67.Tag = StringResources.ReadString(5602); countryCombo.Items.Add(i67);
      ComboItem i68 = new ComboItem(); i68.Text = StringResources.ReadString(5627); i68.Tag = StringResources.ReadString(5622); countryCombo.Items.Add(i68);
      ComboItem i69 = new ComboItem(); i69.Text = StringResources.ReadString(5649); i69.Tag = StringResources.ReadString(5644); countryCombo.Items.Add(i69);
      ComboItem i70 = new ComboItem(); i70.Text = StringResources.ReadString(5709); i70.Tag = StringResources.ReadString(5704); countryCombo.Items.Add(i70);
      ComboItem i71 = new ComboItem(); i71.Text = StringResources.ReadString(5741); i71.Tag = StringResources.ReadString(5736); countryCombo.Items.Add(i71);
      ComboItem i72 = new ComboItem(); i72.Text = StringResources.ReadString(5755); i72.Tag = StringResources.ReadString(5750); countryCombo.Items.Add(i72);
      ComboItem i73 = new ComboItem(); i73.Text = StringResources.ReadString(5775); i73.Tag = StringResources.ReadString(5770); countryCombo.Items.Add(i73);
      ComboItem i74 = new ComboItem(); i74.Text = StringResources.ReadString(5793); i74.Tag = StringResources.ReadString(5788); countryCombo.Items.Add(i74);
      // The numeral in each local's name equals the entry's position counted from one, so iN ends
      // up at index N minus one; i75 here lands at index 74. The names carry that meaning only
      // while the lines stay in their current order. After a line is moved, its name no longer
      // matches its index. That changes nothing at run time, but it misleads anyone who reads the
      // position from the name.
      ComboItem i75 = new ComboItem(); i75.Text = StringResources.ReadString(5825); i75.Tag = StringResources.ReadString(5820); countryCombo.Items.Add(i75);
      ComboItem i76 = new ComboItem(); i76.Text = StringResources.ReadString(5863); i76.Tag = StringResources.ReadString(5858); countryCombo.Items.Add(i76);
      ComboItem i77 = new ComboItem(); i77.Text = StringResources.ReadString(5923); i77.Tag = StringResources.ReadString(5918); countryCombo.Items.Add(i77);
      ComboItem i78 = new ComboItem(); i78.Text = StringResources.ReadString(5939); i78.Tag = StringResources.ReadString(5934); countryCombo.Items.Add(i78);
      ComboItem i79 = new ComboItem(); i79.Text = StringResources.ReadString(5957); i79.Tag = StringResources.ReadString(5952); countryCombo.Items.Add(i79);
      ComboItem i80 = new ComboItem(); i80.Text = StringResources.ReadString(5977); i80.Tag = StringResources.ReadString(5972); countryCombo.Items.Add(i80);
      ComboItem i81 = new ComboItem(); i81.Text = StringResources.ReadString(5997); i81.Tag = StringResources.ReadString(5992); countryCombo.Items.Add(i81);
      ComboItem i82 = new ComboItem(); i82.Text = StringResources.ReadString(6013); i82.Tag = StringResources.ReadString(6008); countryCombo.Items.Add(i82);
      ComboItem i83 = new ComboItem(); i83.Text = StringResources.ReadString(6037); i83.Tag = StringResources.ReadString(6032); countryCombo.Items.Add(i83);
      ComboItem i84 = new ComboItem(); i84.Text = StringResources.ReadString(6055); i84.Tag = StringResources.ReadString(6050); countryCombo.Items.Add(i84);
      ComboItem i85 = new ComboItem(); i85.Text = StringResources.ReadString(6079); i85.Tag = StringResources.ReadString(6074); countryCombo.Items.Add(i85);
      ComboItem i86 = new ComboItem(); i86.Text = StringResources.ReadString(6099); i86.Tag = StringResources.ReadString(6094); countryCombo.Items.Add(i86);
      ComboItem i87 = new ComboItem(); i87.Text = StringResources.ReadString(6125); i87.Tag = StringResources.ReadString(6120); countryCombo.Items.Add(i87);
      ComboItem i88 = new ComboItem(); i88.Text = StringResources.ReadString(6139); i88.Tag = StringResources.ReadString(6134); countryCombo.Items.Add(i88);
      ComboItem i89 = new ComboItem(); i89.Text = StringResources.ReadString(6163); i89.Tag = StringResources.ReadString(6158); countryCombo.Items.Add(i89);
      ComboItem i90 = new ComboItem(); i90.Text = StringResources.ReadString(6181); i90.Tag = StringResources.ReadString(6176); countryCombo.Items.Add(i90);
      ComboItem i91 = new ComboItem(); i91.Text = StringResources.ReadString(6213); i91.Tag = StringResources.ReadString(6208); countryCombo.Items.Add(i91);
      ComboItem i92 = new ComboItem(); i92.Text = StringResources.ReadString(6231); i92.Tag = StringResources.ReadString(6226); countryCombo.Items.Add(i92);
      ComboItem i93 = new ComboItem(); i93.Text = StringResources.ReadString(6247); i93.Tag = StringResources.ReadString(6242); countryCombo.Items.Add(i93);
      // Across the whole method the keys range from 3874, the first tag, to 10325, the last text
      // key, and every key read lies inside that range. On this line the text key 6307 comes 60
      // after 6247, one of the wider steps. Its tag, 6302, is still 55 above the previous text
      // key, so the two pairs stay well apart.
      ComboItem i94 = new ComboItem(); i94.Text = StringResources.ReadString(6307); i94.Tag = StringResources.ReadString(6302); countryCombo.Items.Add(i94);
      ComboItem i95 = new ComboItem(); i95.Text = StringResources.ReadString(6371); i95.Tag = StringResources.ReadString(6366); countryCombo.Items.Add(i95);
      ComboItem i96 = new ComboItem(); i96.Text = StringResources.ReadString(6393); i96.Tag = StringResources.ReadString(6388); countryCombo.Items.Add(i96);
      ComboItem i97 = new ComboItem(); i97.Text = StringResources.ReadString(6417); i97.Tag = StringResources.ReadString(6412); countryCombo.Items.Add(i97);
      ComboItem i98 = new ComboItem(); i98.Text = StringResources.ReadString(6437); i98.Tag = StringResources.ReadString(6432); countryCombo.Items.Add(i98);
      ComboItem i99 = new ComboItem(); i99.Text = StringResources.ReadString(6459); i99.Tag = StringResources.ReadString(6454); countryCombo.Items.Add(i99);
      // Entry 100 sits at index 99. It pairs text key 6475 with tag key 6470, matching the same
      // difference of five.
      ComboItem i100 = new ComboItem(); i100.Text = StringResources.ReadString(6475); i100.Tag = StringResources.ReadString(6470); countryCombo.Items.Add(i100);
      ComboItem i101 = new ComboItem(); i101.Text = StringResources.ReadString(6499); i101.Tag = StringResources.ReadString(6494); countryCombo.Items.Add(i101);
      ComboItem i102 = new ComboItem(); i102.Text = StringResources.ReadString(6557); i102.Tag = StringResources.ReadString(6552); countryCombo.Items.Add(i102);
      // This is another of the 14 steps, from 6557 to 6571. The tag 6566 is 9 above 6557, the
      // closest any tag key in the list comes to the text key of the entry before it. The
      // difference of five inside the pair is what keeps even this tight case from reusing a key.
      ComboItem i103 = new ComboItem(); i103.Text = StringResources.ReadString(6571); i103.Tag = StringResources.ReadString(6566); countryCombo.Items.Add(i103);
      ComboItem i104 = new ComboItem(); i104.Text = StringResources.ReadString(6591); i104.Tag = StringResources.ReadString(6586); countryCombo.Items.Add(i104);
      ComboItem i105 = new ComboItem(); i105.Text = StringResources.ReadString(6609); i105.Tag = StringResources.ReadString(6604); countryCombo.Items.Add(i105);
      ComboItem i106 = new ComboItem(); i106.Text = StringResources.ReadString(6625); i106.Tag = StringResources.ReadString(6620); countryCombo.Items.Add(i106);
      ComboItem i107 = new ComboItem(); i107.Text = StringResources.ReadString(6645); i107.Tag = StringResources.ReadString(6640); countryCombo.Items.Add(i107);
      ComboItem i108 = new ComboItem(); i108.Text = StringResources.ReadString(6661); i108.Tag = StringResources.ReadString(6656); countryCombo.Items.Add(i108);
      // Nothing in the method checks for repeated text. If two different keys held the same
      // string, both items would be added and that string would appear twice in the list, each
      // with its own tag, and the item count would still be 238. Here 6679 supplies the text and
      // 6674 the tag, 18 above the previous text key, 6661.
      ComboItem i109 = new ComboItem(); i109.Text = StringResources.ReadString(6679); i109.Tag = StringResources.ReadString(6674); countryCombo.Items.Add(i109);
      ComboItem i110 = new ComboItem(); i110.Text = StringResources.ReadString(6705); i110.Tag = StringResources.ReadString(6700); countryCombo.Items.Add(i110);
      ComboItem i111 = new ComboItem(); i111.Text = StringResources.ReadString(6721); i111.Tag = StringResources.ReadString(6716); countryCombo.Items.Add(i111);
      ComboItem i112 = new ComboItem(); i112.Text = StringResources.ReadString(6743); i112.Tag = StringResources.ReadString(6738); countryCombo.Items.Add(i112);
      ComboItem i113 = new ComboItem(); i113.Text = StringResources.ReadString(6805); i113.Tag = StringResources.ReadString(6800); countryCombo.Items.Add(i113);
      ComboItem i114 = new ComboItem(); i114.Text = StringResources.ReadString(6847); i114.Tag = StringResources.ReadString(6842); countryCombo.Items.Add(i114);
      ComboItem i115 = new ComboItem(); i115.Text = StringResources.ReadString(6865); i115.Tag = StringResources.ReadString(6860); countryCombo.Items.Add(i115);
      ComboItem i116 = new ComboItem(); i116.Text = StringResources.ReadString(6891); i116.Tag = StringResources.ReadString(6886); countryCombo.Items.Add(i116);
      ComboItem i117 = new ComboItem(); i117.Text = StringResources.ReadString(6947); i117.Tag = StringResources.ReadString(6942); countryCombo.Items.Add(i117);
      ComboItem i118 = new ComboItem(); i118.Text = StringResources.ReadString(6965); i118.Tag = StringResources.ReadString(6960); countryCombo.Items.Add(i118);
      // This entry and the next sit at the middle of the list, with 119 entries up to and
      // including this one and 119 after it. The middle text key, 6985, lies below 7102, the
      // midpoint of the text-key span from 3879 to 10325. The keys are therefore not spread
      // evenly, and the position of a key within the range says little about the position of its
      // entry in the list.
      ComboItem i119 = new ComboItem(); i119.Text = StringResources.ReadString(6985); i119.Tag = StringResources.ReadString(6980); countryCombo.Items.Add(i119);
      // The keys go past 7000 here, and the pairing rule is unchanged. Text key 7005 and tag key
      // 7000 still differ by five.
      ComboItem i120 = new ComboItem(); i120.Text = StringResources.ReadString(7005); i120.Tag = StringResources.ReadString(7000); countryCombo.Items.Add(i120);
      // A failure part-way through is not undone. There is no try block, so if ReadString throws
      // on key 7025 here, the exception leaves the method at once. The combo keeps the 120 entries
      // already added above, this item is never added, and the lines below never run. A later call
      // starts over from the Clear at the top, so a run that completes replaces the partial list
      // in full.
      ComboItem i121 = new ComboItem(); i121.Text = StringResources.ReadString(7025); i121.Tag = StringResources.ReadString(7020); countryCombo.Items.Add(i121);
      ComboItem i122 = new ComboItem(); i122.Text = StringResources.ReadString(7075); i122.Tag = StringResources.ReadString(7070); countryCombo.Items.Add(i122);
      ComboItem i123 = new ComboItem(); i123.Text = StringResources.ReadString(7107); i123.Tag = StringResources.ReadString(7102); countryCombo.Items.Add(i123);
      ComboItem i124 = new ComboItem(); i124.Text = StringResources.ReadString(7131); i124.Tag = StringResources.ReadString(7126); countryCombo.Items.Add(i124);
      ComboItem i125 = new ComboItem(); i125.Text = StringResources.ReadString(7157); i125.Tag = StringResources.ReadString(7152); countryCombo.Items.Add(i125);
      ComboItem i126 = new ComboItem(); i126.Text = StringResources.ReadString(7173); i126.Tag = StringResources.ReadString(7168); countryCombo.Items.Add(i126);
      ComboItem i127 = new ComboItem(); i127.Text = StringResources.ReadString(7197); i127.Tag = StringResources.ReadString(7192); countryCombo.Items.Add(i127);
      ComboItem i128 = new ComboItem(); i128.Text = StringResources.ReadString(7223); i128.Tag = StringResources.ReadString(7218); countryCombo.Items.Add(i128);
      ComboItem i129 = new ComboItem(); i129.Text = StringResources.ReadString(7241); i129.Tag = StringResources.ReadString(7236); countryCombo.Items.Add(i129);
      ComboItem i130 = new ComboItem(); i130.Text = StringResources.ReadString(7263); i130.Tag = StringResources.ReadString(7258); countryCombo.Items.Add(i130);
      ComboItem i131 = new ComboItem(); i131.Text = StringResources.ReadString(7285); i131.Tag = StringResources.ReadString(7280); countryCombo.Items.Add(i131);
      // The strings go into Text and Tag exactly as ReadString returns them. No trimming, case
      // change or formatting is applied to either, so any spaces or letter case in the table
      // appear unchanged in the drop-down and in the tag. This pair is 7299 and 7294, and the 14
      // step from 7285 again leaves the tag 9 above the previous text key.
      ComboItem i132 = new ComboItem(); i132.Text = StringResources.ReadString(7299); i132.Tag = StringResources.ReadString(7294); countryCombo.Items.Add(i132);
      ComboItem i133 = new ComboItem(); i133.Text = StringResources.ReadString(7315); i133.Tag = StringResources.ReadString(7310); countryCombo.Items.Add(i133);
      ComboItem i134 = new ComboItem(); i134.Text = StringResources.ReadString(7353); i134.Tag = StringResources.ReadString(7348); countryCombo.Items.Add(i134);
      ComboItem i135 = new ComboItem(); i135.Text = StringResources.ReadString(7379); i135.Tag = StringResources.ReadString(7374); countryCombo.Items.Add(i135);
      ComboItem i136 = new ComboItem(); i136.Text = StringResources.ReadString(7405); i136.Tag = StringResources.ReadString(7400); countryCombo.Items.Add(i136);
      ComboItem i137 = new ComboItem(); i137.Text = StringResources.ReadString(7429); i137.Tag = StringResources.ReadString(7424); countryCombo.Items.Add(i137);
      ComboItem i138 = new ComboItem(); i138.Text = StringResources.ReadString(7449); i138.Tag = StringResources.ReadString(7444); countryCombo.Items.Add(i138);
      ComboItem i139 = new ComboItem(); i139.Text = StringResources.ReadString(7467); i139.Tag = StringResources.ReadString(7462); countryCombo.Items.Add(i139);
      ComboItem i140 = new ComboItem(); i140.Text = StringResources.ReadString(7529); i140.Tag = StringResources.ReadString(7524); countryCombo.Items.Add(i140);
      ComboItem i141 = new ComboItem(); i141.Text = StringResources.ReadString(7575); i141.Tag = StringResources.ReadString(7570); countryCombo.Items.Add(i141);
      ComboItem i142 = new ComboItem(); i142.Text = StringResources.ReadString(7593); i142.Tag = StringResources.ReadString(7588); countryCombo.Items.Add(i142);
      ComboItem i143 = new ComboItem(); i143.Text = StringResources.ReadString(7615); i143.Tag = StringResources.ReadString(7610); countryCombo.Items.Add(i143);
      ComboItem i144 = new ComboItem(); i144.Text = StringResources.ReadString(7641); i144.Tag = StringResources.ReadString(7636); countryCombo.Items.Add(i144);
      ComboItem i145 = new ComboItem(); i145.Text = StringResources.ReadString(7661); i145.Tag = StringResources.ReadString(7656); countryCombo.Items.Add(i145);
      ComboItem i146 = new ComboItem(); i146.Text = StringResources.ReadString(7687); i146.Tag = StringResources.ReadString(7682); countryCombo.Items.Add(i146);
      ComboItem i147 = new ComboItem(); i147.Text = StringResources.ReadString(7707); i147.Tag = StringResources.ReadString(7702); countryCombo.Items.Add(i147);
      ComboItem i148 = new ComboItem(); i148.Text = StringResources.ReadString(7727); i148.Tag = StringResources.ReadString(7722); countryCombo.Items.Add(i148);
      ComboItem i149 = new ComboItem(); i149.Text = StringResources.ReadString(7743); i149.Tag = StringResources.ReadString(7738); countryCombo.Items.Add(i149);
      ComboItem i150 = new ComboItem(); i150.Text = StringResources.ReadString(7759); i150.Tag = StringResources.ReadString(7754); countryCombo.Items.Add(i150);
      ComboItem i151 = new ComboItem(); i151.Text = StringResources.ReadString(7787); i151.Tag = StringResources.ReadString(7782); countryCombo.Items.Add(i151);
      ComboItem i152 = new ComboItem(); i152.Text = StringResources.ReadString(7835); i152.Tag = StringResources.ReadString(7830); countryCombo.Items.Add(i152);
      // As a worked pair, 7867 minus 5 gives the tag key 7862, and 7867 is 32 above the previous
      // text key, 7835. The keys between pairs are not read at all; for example 7863 through 7866
      // appear on no line. Whatever the table holds under such keys therefore has no effect on
      // this drop-down.
      ComboItem i153 = new ComboItem(); i153.Text = StringResources.ReadString(7867); i153.Tag = StringResources.ReadString(7862); countryCombo.Items.Add(i153);
      ComboItem i154 = new ComboItem(); i154.Text = StringResources.ReadString(7895); i154.Tag = StringResources.ReadString(7890); countryCombo.Items.Add(i154);
      ComboItem i155 = new ComboItem(); i155.Text = StringResources.ReadString(7919); i155.Tag = StringResources.ReadString(7914); countryCombo.Items.Add(i155);
      ComboItem i156 = new ComboItem(); i156.Text = StringResources.ReadString(7935); i156.Tag = StringResources.ReadString(7930); countryCombo.Items.Add(i156);
      ComboItem i157 = new ComboItem(); i157.Text = StringResources.ReadString(7955); i157.Tag = StringResources.ReadString(7950); countryCombo.Items.Add(i157);
      ComboItem i158 = new ComboItem(); i158.Text = StringResources.ReadString(7969); i158.Tag = StringResources.ReadString(7964); countryCombo.Items.Add(i158);
      ComboItem i159 = new ComboItem(); i159.Text = StringResources.ReadString(8003); i159.Tag = StringResources.ReadString(7998); countryCombo.Items.Add(i159);
      // Entry 160 pairs text key 8057 with tag key 8052. The step from the previous text key,
      // 8003, is 54, which shows again that the gaps between pairs follow no fixed size.
      ComboItem i160 = new ComboItem(); i160.Text = StringResources.ReadString(8057); i160.Tag = StringResources.ReadString(8052); countryCombo.Items.Add(i160);
      ComboItem i161 = new ComboItem(); i161.Text = StringResources.ReadString(8075); i161.Tag = StringResources.ReadString(8070); countryCombo.Items.Add(i161);
      ComboItem i162 = new ComboItem(); i162.Text = StringResources.ReadString(8089); i162.Tag = StringResources.ReadString(8084); countryCombo.Items.Add(i162);
      ComboItem i163 = new ComboItem(); i163.Text = StringResources.ReadString(8111); i163.Tag = StringResources.ReadString(8106); countryCombo.Items.Add(i163);
      ComboItem i164 = new ComboItem(); i164.Text = StringResources.ReadString(8127); i164.Tag = StringResources.ReadString(8122); countryCombo.Items.Add(i164);
      ComboItem i165 = new ComboItem(); i165.Text = StringResources.ReadString(8145); i165.Tag = StringResources.ReadString(8140); countryCombo.Items.Add(i165);
      ComboItem i166 = new ComboItem(); i166.Text = StringResources.ReadString(8183); i166.Tag = StringResources.ReadString(8178); countryCombo.Items.Add(i166);
      ComboItem i167 = new ComboItem(); i167.Text = StringResources.ReadString(8205); i167.Tag = StringResources.ReadString(8200); countryCombo.Items.Add(i167);
      ComboItem i168 = new ComboItem(); i168.Text = StringResources.ReadString(8219); i168.Tag = StringResources.ReadString(8214); countryCombo.Items.Add(i168);
      ComboItem i169 = new ComboItem(); i169.Text = StringResources.ReadString(8247); i169.Tag = StringResources.ReadString(8242); countryCombo.Items.Add(i169);
      ComboItem i170 = new ComboItem(); i170.Text = StringResources.ReadString(8269); i170.Tag = StringResources.ReadString(8264); countryCombo.Items.Add(i170);
      ComboItem i171 = new ComboItem(); i171.Text = StringResources.ReadString(8287); i171.Tag = StringResources.ReadString(8282); countryCombo.Items.Add(i171);
      ComboItem i172 = new ComboItem(); i172.Text = StringResources.ReadString(8309); i172.Tag = StringResources.ReadString(8304); countryCombo.Items.Add(i172);
      ComboItem i173 = new ComboItem(); i173.Text = StringResources.ReadString(8337); i173.Tag = StringResources.ReadString(8332); countryCombo.Items.Add(i173);
      ComboItem i174 = new ComboItem(); i174.Text = StringResources.ReadString(8353); i174.Tag = StringResources.ReadString(8348); countryCombo.Items.Add(i174);
      ComboItem i175 = new ComboItem(); i175.Text = StringResources.ReadString(8373); i175.Tag = StringResources.ReadString(8368); countryCombo.Items.Add(i175);
      // Like any change to a Windows Forms control, this method belongs on the thread that created
      // countryCombo. Clear and each Add change the control's item collection directly. Nothing in
      // the method marshals to another thread or guards against being called from one.
      ComboItem i176 = new ComboItem(); i176.Text = StringResources.ReadString(8393); i176.Tag = StringResources.ReadString(8388); countryCombo.Items.Add(i176);
      ComboItem i177 = new ComboItem(); i177.Text = StringResources.ReadString(8435); i177.Tag = StringResources.ReadString(8430); countryCombo.Items.Add(i177);
      ComboItem i178 = new ComboItem(); i178.Text = StringResources.ReadString(8453); i178.Tag = StringResources.ReadString(8448); countryCombo.Items.Add(i178);
      ComboItem i179 = new ComboItem(); i179.Text = StringResources.ReadString(8503); i179.Tag = StringResources.ReadString(8498); countryCombo.Items.Add(i179);
      ComboItem i180 = new ComboItem(); i180.Text = StringResources.ReadString(8531); i180.Tag = StringResources.ReadString(8526); countryCombo.Items.Add(i180);
      ComboItem i181 = new ComboItem(); i181.Text = StringResources.ReadString(8595); i181.Tag = StringResources.ReadString(8590); countryCombo.Items.Add(i181);
      ComboItem i182 = new ComboItem(); i182.Text = StringResources.ReadString(8611); i182.Tag = StringResources.ReadString(8606); countryCombo.Items.Add(i182);
      ComboItem i183 = new ComboItem(); i183.Text = StringResources.ReadString(8637); i183.Tag = StringResources.ReadString(8632); countryCombo.Items.Add(i183);
      ComboItem i184 = new ComboItem(); i184.Text = StringResources.ReadString(8685); i184.Tag = StringResources.ReadString(8680); countryCombo.Items.Add(i184);
      ComboItem i185 = new ComboItem(); i185.Text = StringResources.ReadString(8715); i185.Tag = StringResources.ReadString(8710); countryCombo.Items.Add(i185);
      ComboItem i186 = new ComboItem(); i186.Text = StringResources.ReadString(8735); i186.Tag = StringResources.ReadString(8730); countryCombo.Items.Add(i186);
      ComboItem i187 = new ComboItem(); i187.Text = StringResources.ReadString(8761); i187.Tag = StringResources.ReadString(8756); countryCombo.Items.Add(i187);
      ComboItem i188 = new ComboItem(); i188.Text = StringResources.ReadString(8791); i188.Tag = StringResources.ReadString(8786); countryCombo.Items.Add(i188);
      ComboItem i189 = new ComboItem(); i189.Text = StringResources.ReadString(8815); i189.Tag = StringResources.ReadString(8810); countryCombo.Items.Add(i189);
      ComboItem i190 = new ComboItem(); i190.Text = StringResources.ReadString(8873); i190.Tag = StringResources.ReadString(8868); countryCombo.Items.Add(i190);
      ComboItem i191 = new ComboItem(); i191.Text = StringResources.ReadString(8895); i191.Tag = StringResources.ReadString(8890); countryCombo.Items.Add(i191);
      ComboItem i192 = new ComboItem(); i192.Text = StringResources.ReadString(8931); i192.Tag = StringResources.ReadString(8926); countryCombo.Items.Add(i192);
      ComboItem i193 = new ComboItem(); i193.Text = StringResources.ReadString(8951); i193.Tag = StringResources.ReadString(8946); countryCombo.Items.Add(i193);
      ComboItem i194 = new ComboItem(); i194.Text = StringResources.ReadString(8981); i194.Tag = StringResources.ReadString(8976); countryCombo.Items.Add(i194);
      ComboItem i195 = new ComboItem(); i195.Text = StringResources.ReadString(9047); i195.Tag = StringResources.ReadString(9042); countryCombo.Items.Add(i195);
      ComboItem i196 = new ComboItem(); i196.Text = StringResources.ReadString(9063); i196.Tag = StringResources.ReadString(9058); countryCombo.Items.Add(i196);
      ComboItem i197 = new ComboItem(); i197.Text = StringResources.ReadString(9087); i197.Tag = StringResources.ReadString(9082); countryCombo.Items.Add(i197);
      ComboItem i198 = new ComboItem(); i198.Text = StringResources.ReadString(9113); i198.Tag = StringResources.ReadString(9108); countryCombo.Items.Add(i198);
      ComboItem i199 = new ComboItem(); i199.Text = StringResources.ReadString(9165); i199.Tag = StringResources.ReadString(9160); countryCombo.Items.Add(i199);
      // Entry 200 sits at index 199. From here to the end, the remaining 38 entries fill indices
      // 199 through 237.
      ComboItem i200 = new ComboItem(); i200.Text = StringResources.ReadString(9181); i200.Tag = StringResources.ReadString(9176); countryCombo.Items.Add(i200);
      ComboItem i201 = new ComboItem(); i201.Text = StringResources.ReadString(9203); i201.Tag = StringResources.ReadString(9198); countryCombo.Items.Add(i201);
      ComboItem i202 = new ComboItem(); i202.Text = StringResources.ReadString(9263); i202.Tag = StringResources.ReadString(9258); countryCombo.Items.Add(i202);
      ComboItem i203 = new ComboItem(); i203.Text = StringResources.ReadString(9289); i203.Tag = StringResources.ReadString(9284); countryCombo.Items.Add(i203);
      ComboItem i204 = new ComboItem(); i204.Text = StringResources.ReadString(9307); i204.Tag = StringResources.ReadString(9302); countryCombo.Items.Add(i204);
      ComboItem i205 = new ComboItem(); i205.Text = StringResources.ReadString(9335); i205.Tag = StringResources.ReadString(9330); countryCombo.Items.Add(i205);
      ComboItem i206 = new ComboItem(); i206.Text = StringResources.ReadString(9381); i206.Tag = StringResources.ReadString(9376); countryCombo.Items.Add(i206);
      ComboItem i207 = new ComboItem(); i207.Text = StringResources.ReadString(9399); i207.Tag = StringResources.ReadString(9394); countryCombo.Items.Add(i207);
      ComboItem i208 = new ComboItem(); i208.Text = StringResources.ReadString(9425); i208.Tag = StringResources.ReadString(9420); countryCombo.Items.Add(i208);
      // The entries are added in rising key order, so the Add order and the key order agree:
      // sorting these lines by their text keys would leave them exactly as they are. That gives a
      // check for an inserted line, whose text key must fall between those of its neighbours. Here
      // 9487 lies between 9425 above and 9509 below, and its tag, 9482, is 57 above 9425.
      ComboItem i209 = new ComboItem(); i209.Text = StringResources.ReadString(9487); i209.Tag = StringResources.ReadString(9482); countryCombo.Items.Add(i209);
      ComboItem i210 = new ComboItem(); i210.Text = StringResources.ReadString(9509); i210.Tag = StringResources.ReadString(9504); countryCombo.Items.Add(i210);
      ComboItem i211 = new ComboItem(); i211.Text = StringResources.ReadString(9523); i211.Tag = StringResources.ReadString(9518); countryCombo.Items.Add(i211);
      ComboItem i212 = new ComboItem(); i212.Text = StringResources.ReadString(9543); i212.Tag = StringResources.ReadString(9538); countryCombo.Items.Add(i212);
      ComboItem i213 = new ComboItem(); i213.Text = StringResources.ReadString(9559); i213.Tag = StringResources.ReadString(9554); countryCombo.Items.Add(i213);
      ComboItem i214 = new ComboItem(); i214.Text = StringResources.ReadString(9603); i214.Tag = StringResources.ReadString(9598); countryCombo.Items.Add(i214);
      ComboItem i215 = new ComboItem(); i215.Text = StringResources.ReadString(9623); i215.Tag = StringResources.ReadString(9618); countryCombo.Items.Add(i215);
      ComboItem i216 = new ComboItem(); i216.Text = StringResources.ReadString(9641); i216.Tag = StringResources.ReadString(9636); countryCombo.Items.Add(i216);
      ComboItem i217 = new ComboItem(); i217.Text = StringResources.ReadString(9671); i217.Tag = StringResources.ReadString(9666); countryCombo.Items.Add(i217);
      ComboItem i218 = new ComboItem(); i218.Text = StringResources.ReadString(9725); i218.Tag = StringResources.ReadString(9720); countryCombo.Items.Add(i218);
      ComboItem i219 = new ComboItem(); i219.Text = StringResources.ReadString(9743); i219.Tag = StringResources.ReadString(9738); countryCombo.Items.Add(i219);
      ComboItem i220 = new ComboItem(); i220.Text = StringResources.ReadString(9761); i220.Tag = StringResources.ReadString(9756); countryCombo.Items.Add(i220);
      ComboItem i221 = new ComboItem(); i221.Text = StringResources.ReadString(9781); i221.Tag = StringResources.ReadString(9776); countryCombo.Items.Add(i221);
      // Both keys on every line are integer literals, fixed when the code is compiled. Nothing at
      // run time changes which keys a line reads, so changing which strings the list uses always
      // means editing these lines. For this entry, 9827 minus 5 gives 9822, and the step from the
      // previous text key, 9781, is 46.
      ComboItem i222 = new ComboItem(); i222.Text = StringResources.ReadString(9827); i222.Tag = StringResources.ReadString(9822); countryCombo.Items.Add(i222);
      ComboItem i223 = new ComboItem(); i223.Text = StringResources.ReadString(9861); i223.Tag = StringResources.ReadString(9856); countryCombo.Items.Add(i223);
      ComboItem i224 = new ComboItem(); i224.Text = StringResources.ReadString(9893); i224.Tag = StringResources.ReadString(9888); countryCombo.Items.Add(i224);
      ComboItem i225 = new ComboItem(); i225.Text = StringResources.ReadString(9945); i225.Tag = StringResources.ReadString(9940); countryCombo.Items.Add(i225);
      ComboItem i226 = new ComboItem(); i226.Text = StringResources.ReadString(9965); i226.Tag = StringResources.ReadString(9960); countryCombo.Items.Add(i226);
      ComboItem i227 = new ComboItem(); i227.Text = StringResources.ReadString(9991); i227.Tag = StringResources.ReadString(9986); countryCombo.Items.Add(i227);
      // The keys reach five digits from this line on: 10011 for the display text and 10006 for the
      // tag. ReadString receives them as plain integers like the others, so the change in width
      // means nothing to the call.
      ComboItem i228 = new ComboItem(); i228.Text = StringResources.ReadString(10011); i228.Tag = StringResources.ReadString(10006); countryCombo.Items.Add(i228);
      ComboItem i229 = new ComboItem(); i229.Text = StringResources.ReadString(10035); i229.Tag = StringResources.ReadString(10030); countryCombo.Items.Add(i229);
      ComboItem i230 = new ComboItem(); i230.Text = StringResources.ReadString(10057); i230.Tag = StringResources.ReadString(10052); countryCombo.Items.Add(i230);
      // This is the eighth line from the end: index 230, with seven entries after it. The text key
      // 10111 is 54 above 10057, and the tag 10106 is 49 above it. Both are read as ordinary int
      // arguments like the four-digit keys earlier in the list.
      ComboItem i231 = new ComboItem(); i231.Text = StringResources.ReadString(10111); i231.Tag = StringResources.ReadString(10106); countryCombo.Items.Add(i231);
      ComboItem i232 = new ComboItem(); i232.Text = StringResources.ReadString(10159); i232.Tag = StringResources.ReadString(10154); countryCombo.Items.Add(i232);
      ComboItem i233 = new ComboItem(); i233.Text = StringResources.ReadString(10215); i233.Tag = StringResources.ReadString(10210); countryCombo.Items.Add(i233);
      ComboItem i234 = new ComboItem(); i234.Text = StringResources.ReadString(10249); i234.Tag = StringResources.ReadString(10244); countryCombo.Items.Add(i234);
      ComboItem i235 = new ComboItem(); i235.Text = StringResources.ReadString(10265); i235.Tag = StringResources.ReadString(10260); countryCombo.Items.Add(i235);
      ComboItem i236 = new ComboItem(); i236.Text = StringResources.ReadString(10291); i236.Tag = StringResources.ReadString(10286); countryCombo.Items.Add(i236);
      // This is the second to last entry, with text 10307 and tag 10302, 16 above the previous
      // text key, 10291. The final line below then reads 10325, the highest key in the method.
      // That is 6451 above the lowest key, 3874, the tag read on the first line.
      ComboItem i237 = new ComboItem(); i237.Text = StringResources.ReadString(10307); i237.Tag = StringResources.ReadString(10302); countryCombo.Items.Add(i237);
      // This is the last entry, at index 237, making 238 items in all. Nothing is selected after
      // the list is filled, so the combo ends with no current item and empty text. Any default
      // choice has to be made by the caller after this method returns. If an entry is added after
      // this line, it gets index 238 and leaves every existing index unchanged. That makes the end
      // of the list the place where additions disturb nothing.
      ComboItem i238 = new ComboItem(); i238.Text = StringResources.ReadString(10325); i238.Tag = StringResources.ReadString(10320); countryCombo.Items.Add(i238);
    }

  }//EOC
}//EON
