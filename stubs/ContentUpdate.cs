// Stand-in for the content-update host: an object store in one DataTable, kept in an XML file by Main.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;

namespace Renmenex.ContentUpdate
{
	public enum RelationStatus { Fixed, Overridable }

	public class ProcessTask
	{
		public string Value1;
		public string Value2;
	}

	public abstract class ProcessBase
	{
		public ProcessTask Task = new ProcessTask();

		public abstract void OnStart();

		public void WriteMessage(string message)
		{
			Console.WriteLine(message);
		}

		public static void Main(string[] args)
		{
			string file = args.Length > 2 ? args[2] : "store.xml";
			if (File.Exists(file))
				ObjectSet.Store.ReadXml(file);
			RssImport import = new RssImport();
			import.Task.Value1 = args[0];
			import.Task.Value2 = args[1];
			import.OnStart();
			ObjectSet.Store.WriteXml(file);
		}
	}

	public class ObjectSet
	{
		public static DataTable Store = new DataTable("Entry");
		public int Id;
		public int LanguageCode;
		public bool ShowAll;
		public string Filter;

		static ObjectSet()
		{
			Store.Columns.Add("Id", typeof(int)).AutoIncrement = true;
			Store.Columns.Add("ParentId", typeof(int));
			Store.Columns.Add("Language", typeof(int));
			Store.Columns.Add("Status", typeof(RelationStatus));
			Store.Columns.Add("ArtNr");
			Store.Columns.Add("Text");
			Store.Columns.Add("Bild");
		}

		public void Load(int id)
		{
			Id = id;
		}

		public List<Container> Containers
		{
			get
			{
				List<Container> containers = new List<Container>();
				string filter = Filter == null ? "" : " AND (" + Filter + ")";
				foreach (DataRow row in Store.Select("ParentId = " + Id + " AND Language = " + LanguageCode + filter))
					containers.Add(new Container { Row = row });
				return containers;
			}
		}

		public Container AddEntry()
		{
			return new Container { Row = Store.Rows.Add(null, Id, LanguageCode, RelationStatus.Fixed) };
		}
	}

	public class Container
	{
		public DataRow Row;
		public int Id { get { return (int)Row["Id"]; } }
		public int ParentId { get { return (int)Row["ParentId"]; } }
		public FieldList Fields { get { return new FieldList { Row = Row }; } }

		public Relation GetRelationTo(int parentId)
		{
			return new Relation { Row = Row };
		}

		public void Delete()
		{
			Row.Table.Rows.Remove(Row);
		}
	}

	public class FieldList
	{
		public DataRow Row;
		public Field this[string column] { get { return new Field { Row = Row, Column = column }; } }
	}

	public class Field
	{
		public DataRow Row;
		public string Column;
		public object Value { get { return Row[Column]; } set { Row[Column] = value ?? DBNull.Value; } }
	}

	public class Relation
	{
		public DataRow Row;
		public RelationStatus Status { get { return (RelationStatus)Row["Status"]; } set { Row["Status"] = value; } }
	}
}
