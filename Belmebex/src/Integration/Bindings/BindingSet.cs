/*
 * Ties one base document and client to their binding keys, and turns a list of assemblies into the
 * project sections those keys bind. Keys are read from the database on first use or on
 * RefreshBindingKeys, while assembly codes are loaded once and cached for the life of the object.
 * GetProjectSections resolves each assembly's binding value to a key, with parent inheritance, and
 * then does the same for each of its parameters. It merges every bound section into one
 * collection, so a section reached by several keys is created once and receives tag selections
 * from each key.
 */
using System;
using Belmebex.Integration.Assemblies;
using Belmebex.Especs;
using Belmebex.Base.Forms;
using Belmebex.Especs.Projects;
using Belmebex.Integration.Bindings.Dalc;

namespace Belmebex.Integration.Bindings
{
    public class BindingSet
    {
        public int BaseDocumentId { get; private set; }
        public string ClientName { get; private set; }

        private BindingKeyCollection keys;
        /// <summary>
        /// Loaded once by GetAssemblyCodes and never reloaded, unlike keys.
        /// </summary>
        private AssemblyCodeCollection assemblyCodes;

        internal BindingSet(int baseDocId, string client)
        {
            this.BaseDocumentId = baseDocId;
            this.ClientName = client;
        }

        public BindingKeyCollection GetBindingKeys()
        {
            if (this.keys == null)
            {
                this.RefreshBindingKeys();
            }

            return this.keys;
        }

        internal AssemblyCodeCollection GetAssemblyCodes()
        {
            if (this.assemblyCodes == null)
            {
                this.assemblyCodes = AssemblyCodes.GetAssemblyCodes();
            }

            return this.assemblyCodes;
        }

        public bool TryGetBindingKey(string bindingValue, out BindingKey key, bool allowInherit = true)
        {
            if (keys == null)
            {
                this.RefreshBindingKeys();
            }

            // Upper-casing matches the case-sensitive key list. The cached assembly codes are
            // passed so that, when allowInherit is true, a miss can fall back to the parent code's
            // key.
            return this.keys.TryGetBindingKey(bindingValue.ToUpper(), out key, allowInherit, this.GetAssemblyCodes());
        }

        public void RefreshBindingKeys()
        {
            // Replaces the whole collection, so a reference obtained earlier from GetBindingKeys
            // still holds the old keys.
            this.keys = BindingSetDalc.GetBindingKeys(this);
        }

        public SectionCollection GetProjectSections(AssemblyCollection assemblies, Project proj)
        {
            return this.GetProjectSections(assemblies, proj, null);
        }

        public SectionCollection GetProjectSections(AssemblyCollection assemblies, Project proj, WorkerForm form)
        {
            if (form != null)
            {
                // ProgressMax is the full assembly count, but the counter below advances only for
                // assemblies whose key resolved.
                form.ProgressMax = assemblies.Count;
                form.CheckAndUpdateProgress(0, "Getting Bound Sections...");
            }
            SectionCollection sectionCollection = new SectionCollection();

            int counter = 0;
            foreach (Assembly asbly in assemblies)
            {
                BindingKey key;
                // Parameters are examined only inside this branch, so an assembly with no key of
                // its own or inherited contributes nothing, even if its parameters have keys.
                if (TryGetBindingKey(asbly.GetBindingValue(), out key))
                {
                    foreach (BoundSection section in key.GetBoundSections())
                    {
                        Section projSection = null;
                        // Sections are merged by id: the first key to reach a section creates its
                        // ProjectSection, and later keys only add tag selections to that same
                        // object, which makes the cast below hold.
                        if (!sectionCollection.TryGetSection(section.Id, out projSection))
                        {
                            try // this is a bit gross, i know...
                            {
                                // If the constructor throws BaseDocumentSectionNotFoundException,
                                // the section is neither added nor tagged, and continue moves on
                                // to the next bound section.
                                projSection = new ProjectSection(proj, section.Id, section.GetTitle(), section.BaseDoc.Id);
                                sectionCollection.Add(projSection);
                            }
                            catch (Belmebex.ErrorHandling.BaseDocumentSectionNotFoundException)
                            {
                                continue;
                            }
                        }

                        ((ProjectSection)projSection).SelectTags(section.GetBoundTags(), SelectionOrigin.Bindings);
                    }

                    // Each parameter's binding value goes through the same inheriting lookup and
                    // section merge as the assembly's own value.
                    foreach (AssemblyParameter param in asbly.Parameters)
                    {
                        if (TryGetBindingKey(param.GetBindingValue(), out key))
                        {
                            foreach (BoundSection section in key.GetBoundSections())
                            {
                                Section projSection = null;
                                if (!sectionCollection.TryGetSection(section.Id, out projSection))
                                {
                                    try
                                    {
                                        projSection = new ProjectSection(proj, section.Id, section.GetTitle(), section.BaseDoc.Id);
                                        sectionCollection.Add(projSection);
                                    }
                                    catch (Belmebex.ErrorHandling.BaseDocumentSectionNotFoundException)
                                    {
                                        continue;
                                    }
                                }

                                ((ProjectSection)projSection).SelectTags(section.GetBoundTags(), SelectionOrigin.Bindings);
                            }
                        }
                    }

                    counter++;
                    if (form != null)
                    {
                        form.CheckAndUpdateProgress(counter, asbly.Description);
                    }
                }
            }

            return sectionCollection;
        }
    }
}
